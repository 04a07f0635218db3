/*
 * WCF contract with a single operation, StopStreaming, which takes and returns nothing.
 */
using System.ServiceModel;

namespace Utility.Interfaces
{
    [ServiceContract]
    public interface IUtil
    {
        [OperationContract]
        void StopStreaming();
    }
}
