namespace BrisaTec
{
    /// <summary>
    /// 可选择的文件
    /// </summary>
    public class MultiSelectFile
    {
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public string FilePath { get; set; }//图片路径
        /// <summary>
        /// Defaults to false, so a new file starts unselected.
        /// </summary>
        public bool IsSelected { get; set; }//选择
    }
}
