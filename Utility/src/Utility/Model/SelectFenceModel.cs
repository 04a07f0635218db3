/*
 * Wraps an array of TimeFenceRow entries; the array is null until set, and the getter returns that
 * same array.
 */
namespace Utility.Model
{
    public class SelectFenceModel
    {
        private TimeFenceRow[] _TimeFenceRows;

        public TimeFenceRow[] TimeFenceRows
        {
            get
            {
                return _TimeFenceRows;
            }
            set
            {
                _TimeFenceRows = value;
            }
        }
    }
}
