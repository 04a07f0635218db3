/*
 * How a job applies: None 0, FenceEntered 1 or FenceExited 2, all set explicitly.
 */
namespace Utility.Model
{
    public enum JobAppliedType{
        None        = 0,
        FenceEntered = 1,
        FenceExited  = 2
    }
}
