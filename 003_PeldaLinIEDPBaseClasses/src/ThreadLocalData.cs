namespace PeldaLin.IEDP.BaseClasses
{
    /// <summary>
    /// Plain fields with no locking; each worker thread should touch only its own instance.
    /// </summary>
    class ThreadLocalData
    {
        /// <summary>
        /// 表示工作线程是否正在执行当前开发设计器
        /// </summary>
        bool isRuning;
        /// <summary>
        /// 所属工作线程的进度条窗体
        /// </summary>
        ProgressUi progressForm;
        /// <summary>
        /// 工作线程ID
        /// </summary>
        uint workthreadId;

        /// <summary>
        /// 表示工作线程是否正在执行当前开发设计器
        /// </summary>
        public bool IsRuning
        {
            get { return isRuning; }
            set { isRuning = value; }
        }
        /// <summary>
        /// 所属工作线程的进度条窗体
        /// </summary>
        public ProgressUi ProgressForm
        {
            get { return progressForm; }
            set { progressForm = value; }
        }
        /// <summary>
        /// 工作线程ID
        /// </summary>
        public uint WorkthreadId
        {
            // Unsigned id; defaults to zero until set, so zero cannot mark a real thread.
            get { return workthreadId; }
            set { workthreadId = value; }
        }
    }
}
