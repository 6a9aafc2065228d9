/*
 * Paints its own slider: the strip of the background bitmap under the control, a centre line that
 * turns silver when disabled, and a square thumb whose image follows the mouse state. Pressing
 * jumps the value to the cursor and dragging moves it only while pressed. Every change, from the
 * mouse or from code, goes through the Value setter, which clamps it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UI
{
	/// <summary>
	/// A horizontal slider drawn from a background bitmap and the thumb's state images (unpressed,
	/// mouse over, pressed). ValueChanged is raised on every change of Value, also from code.
	/// </summary>
	public class HSkinnedSlider : Control
	{
		/// <summary>
		/// These states are indices into the ImageList, so it must hold at least three images in
		/// this order.
		/// </summary>
		private static int UNPRESSED = 0;
		private static int MOUSEOVER = 1;
		private static int PRESSED = 2;

		public event EventHandler ValueChanged;

		private Bitmap moBackground = null;
		private ImageList moStateImages = null;
		private int miState = UNPRESSED;
		private int miMinimum = 0;
		private int miMaximum = 100;
		private int miValue = 0;

		public HSkinnedSlider(Bitmap foBackground, ImageList foStateImages)
		{
			moBackground = foBackground;
			moStateImages = foStateImages;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public int Minimum
		{
			get { return miMinimum; }
			set
			{
				miMinimum = value;
				Invalidate();
			}
		}

		public int Maximum
		{
			get { return miMaximum; }
			set
			{
				miMaximum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// A value outside Minimum..Maximum is moved to the nearer end.
		/// </summary>
		public int Value
		{
			get { return miValue; }
			set
			{
				// When Minimum exceeds Maximum, the result is always Minimum. An unchanged value
				// returns early, with no repaint and no event.
				int liValue = Math.Max(miMinimum, Math.Min(miMaximum, value));
				if (liValue == miValue)
					return;
				miValue = liValue;
				Invalidate();
				if (ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnPaint(PaintEventArgs foEvent)
		{
			Graphics loGraphics = foEvent.Graphics;
			// The source rectangle is the control's Location and Size, so the bitmap is read as if
			// it covered the parent, and the slider shows the part beneath it.
			loGraphics.DrawImage(moBackground, ClientRectangle, new Rectangle(Location, Size), GraphicsUnit.Pixel);
			int liMiddle = Height / 2;
			loGraphics.DrawLine(Enabled ? Pens.DimGray : Pens.Silver, 0, liMiddle, Width, liMiddle);
			Image loThumb = moStateImages.Images[miState];
			int liRange = Math.Max(1, miMaximum - miMinimum);
			// The thumb is Height wide, so it travels Width - Height. For example, with Width 100,
			// Height 20 and range 0..100, Value 50 gives x = 50 * 80 / 100 = 40.
			int liX = (miValue - miMinimum) * (Width - Height) / liRange;
			loGraphics.DrawImage(loThumb, liX, 0, Height, Height);
		}

		protected override void OnMouseEnter(EventArgs foEvent)
		{
			base.OnMouseEnter(foEvent);
			SetState(MOUSEOVER);
		}

		protected override void OnMouseLeave(EventArgs foEvent)
		{
			base.OnMouseLeave(foEvent);
			SetState(UNPRESSED);
		}

		protected override void OnMouseDown(MouseEventArgs foEvent)
		{
			base.OnMouseDown(foEvent);
			SetState(PRESSED);
			MoveTo(foEvent.X);
		}

		protected override void OnMouseMove(MouseEventArgs foEvent)
		{
			base.OnMouseMove(foEvent);
			if (miState == PRESSED)
				MoveTo(foEvent.X);
		}

		protected override void OnMouseUp(MouseEventArgs foEvent)
		{
			base.OnMouseUp(foEvent);
			SetState(ClientRectangle.Contains(foEvent.Location) ? MOUSEOVER : UNPRESSED);
		}

		private void MoveTo(int fiX)
		{
			// Maps over the full Width. The long cast keeps x * range from overflowing. A drag
			// past either edge gives a value out of range, such as x = 250 on Width 100 giving
			// 250, which the setter clamps to Maximum.
			Value = miMinimum + (int)((long)fiX * (miMaximum - miMinimum) / Math.Max(1, Width));
		}

		private void SetState(int fiState)
		{
			miState = fiState;
			Invalidate();
		}
	}
}
