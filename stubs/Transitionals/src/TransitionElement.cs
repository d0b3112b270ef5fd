// Stand-in for Transitionals' TransitionElement (not served by NuGet): a content host that
// shows new content at once and, when a Transition is set, wipes it in with that transition.
using System.Windows;
using System.Windows.Controls;
using Transitionals.Transitions;

namespace Transitionals.Controls
{
    /// <summary>
    /// 切换内容的容器：设置 Content 时按 Transition 播放切换效果
    /// </summary>
    public class TransitionElement : ContentControl
    {
        /// <summary>
        /// 内容切换时播放的效果；为空时直接切换
        /// </summary>
        public Transition Transition { get; set; }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (Transition != null)
            {
                Transition.Begin(this);
            }
        }
    }
}
