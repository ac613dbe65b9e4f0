/*
 * Appends one timestamped line per call to a log file under the working directory's Log folder,
 * creating the folder and file when missing. MapHelper sends every exception message it catches
 * here.
 */
using System;
using System.IO;

namespace MapControl
{
    public class LogInfo
    {
        public static void WriteLog(string strLog)
        {
            //创建输出流对象
            string strPath = Environment.CurrentDirectory + @"\Log";
            // Only the day of the month is used, so on the 7th the file is Log07.log, and the same
            // file is appended to again on the 7th of later months.
            string sFileName = @"Log" + DateTime.Now.ToString("dd") + ".log";
            sFileName = strPath + "\\" + sFileName; //文件的绝对路径
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
            FileStream fs;
            // An existing file is opened for appending, so earlier lines are kept; otherwise a new
            // file is created.
            if (File.Exists(sFileName))
            {
                //创建写入流
                fs = new FileStream(sFileName, FileMode.Append, FileAccess.Write);
            }
            else
            {
                //创建写入流
                fs = new FileStream(sFileName, FileMode.Create, FileAccess.Write);
            }
            // Both streams are closed even if the write fails.
            StreamWriter sw = new StreamWriter(fs);
            try
            {
                //写入内容到文件流
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + "   ---   " + strLog);
            }
            finally
            {
                //关闭写入流
                sw.Close();
                //关闭输出流
                fs.Close();
            }
        }
    }
}
