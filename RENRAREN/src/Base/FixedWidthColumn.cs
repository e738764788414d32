/*
 * A GridView column whose Width is locked to FixedWidth. A coerce callback on Width always returns
 * FixedWidth, and any change to FixedWidth coerces Width again.
 */
namespace RENRAREN.Base
{
    using System.Windows;
    using System.Windows.Controls;

	public class FixedWidthColumn : GridViewColumn
	{
		public static readonly DependencyProperty FixedWidthProperty;

		static FixedWidthColumn()
		{
		    // The default is NaN, which a GridViewColumn treats as auto width, so a column without
		    // FixedWidth sizes itself.
		    FixedWidthProperty = DependencyProperty.Register("FixedWidth", typeof(double),
                typeof(FixedWidthColumn), new FrameworkPropertyMetadata(double.NaN, OnFixedWidthChanged));
            WidthProperty.OverrideMetadata(typeof(FixedWidthColumn), new FrameworkPropertyMetadata(null, OnCoerceWidth));
		}

		/// <summary>
		/// Any width from layout or from dragging the header is replaced by FixedWidth, so the user
		/// cannot resize the column.
		/// </summary>
		static object OnCoerceWidth(DependencyObject o, object baseValue)
		{
			FixedWidthColumn element = o as FixedWidthColumn;
			if (element == null)
			{
				return baseValue;
			}
			return element.FixedWidth;
		}

		public double FixedWidth
		{
			get { return (double)GetValue(FixedWidthProperty); }
			set { SetValue(FixedWidthProperty, value); }
		}

		static void OnFixedWidthChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			FixedWidthColumn element = o as FixedWidthColumn;
			if (element != null)
			{
				element.CoerceValue(WidthProperty);
			}
		}
	}
}
