/*
 * Extends BaseFenceModel with a SelectFence that holds time fence rows; it is null until assigned.
 */
namespace Utility.Model
{
    public class TimeFenceModel : BaseFenceModel
    {
        private SelectFenceModel _SelectFence;

        public SelectFenceModel SelectFence
        {
            get
            {
                return _SelectFence;
            }
            set
            {
                _SelectFence = value;
            }
        }
    }
}
