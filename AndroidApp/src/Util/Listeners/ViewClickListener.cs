using System;
using Android.Views;

namespace AndroidApp.Source.Util.Listeners
{
    /// <summary>
    /// Runs the given action on every click of the view it is set on.
    /// </summary>
    public class ViewClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly Action _onClick;

        public ViewClickListener(Action onClick)
        {
            _onClick = onClick;
        }

        public void OnClick(View? v)
        {
            _onClick?.Invoke();
        }
    }
}
