namespace BrisaTec.Library
{
    public class CheckUpdate
    {
        public int state = 0;
        public string nowVersion = null;
    }
}
