/*
 * Holds a caption and a timeout that are set once by the constructor and then only read.
 */
namespace TianMaoTaoBao_WholePage.common
{
    public class CloseState
    {
        int _Timeout;
        string _Caption;
        public int Timeout { get { return _Timeout; } }
        public string Caption { get { return _Caption; } }

        /// <summary>
        /// Any values are stored as given, including a null caption or a negative timeout.
        /// </summary>
        public CloseState(string caption, int timeout)
        {
            _Timeout = timeout;
            _Caption = caption;
        }
    }

}
