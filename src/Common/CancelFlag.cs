/*
 * A boolean flag, false when created, shared so one thread can ask another to stop work.
 */
namespace Common
{
    public class CancelFlag
    {
        public CancelFlag()
        {
            this.Cancel = false;
        }

        public bool Cancel { get; set; }
    }
}
