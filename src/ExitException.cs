using System;

namespace PictureInformationViewer
{
    /// <summary>
    /// 退出异常。
    /// </summary>
    public class ExitException : Exception
    {
        /// <summary>
        /// 初始化 ExitException 类的新实例。
        /// </summary>
        public ExitException() { }

    }
}
