using System.Windows.Forms;

namespace MapControl
{
    public class MessageBoxHelper
    {
        /// <summary>
        /// MessageBox方法
        /// </summary>
        /// <param name="content"></param>
        /// <param name="title"></param>
        public static void MsgShow(string content, string title)
        {
            MessageBox.Show(content, title);
        }
    }
}
