/*
 * Grid view measured against a near-unbounded AtMost height, so it can size itself to fit all rows
 * rather than scroll.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace GARVILIO
{
    public class ExpandableGridView : GridView
    {
        public ExpandableGridView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {

            // Shifting by two keeps the size within the 30 bits a MeasureSpec holds beside its two
            // mode bits.
            int expandSpec = MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost);

            base.OnMeasure(widthMeasureSpec, expandSpec);
        }
    }
}
