/*
 * One app entry's package name, display name, icon and selection flag, shown and toggled by the
 * icon grid adapter.
 */
using Android.Graphics.Drawables;

namespace BrisaTec
{
    /// <summary>
    /// 图标基类
    /// </summary>
    public class  IconAppInfo
    {
        public string PackageName { get; set; }
        public string DisplayName { get; set; }
        public Drawable AppIcon { get; set; }
        public bool IsSelected { get; set; }//是否选择图标
    }
}
