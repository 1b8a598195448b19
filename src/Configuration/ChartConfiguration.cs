/*
 * Holds the pens, font and brushes that the charts draw with. Each property keeps whatever was
 * assigned to it, and while its field is null the getter hands back a default object instead.
 * ComplexChartConfiguration adds two alternating fill brushes and a border pen on the same
 * pattern.
 */
namespace Charting.Configuration
{
    using System.Drawing;
    using System.Drawing.Text;

    public class ChartConfiguration
	{
		/// <summary>
		/// A null field means the getter supplies its default, so assigning null restores that
		/// default.
		/// </summary>
		private Pen aPen = null;
		private Pen gridPen = null;
		private Font aFont = null;
		private SolidBrush aBrush = null;
		private SolidBrush bgBrush = null;
		private SolidBrush cbgBrush = null;

		public Pen DrawingPen
		{
			get 
			{
				if (aPen == null) 
				{
					// The default is built anew on every read and never stored, so two reads give
					// two separate Pen objects.
					return new Pen(Color.FromArgb(32, 68, 127));
				}
				return aPen;
			}
			set { aPen = value; }
		}

		public Pen GridColor
		{
			get  
			{
				if (gridPen == null)
				{
					return new Pen(Color.FromArgb(0xcc, 0xcc, 0xcc));
				}
				return gridPen;
			}
			set { gridPen = value; }
		}

		public Font SigningFont
		{
			get 
			{
				if (aFont == null) 
				{
					return new Font(new FontFamily("Arial"), 9);
				}
				return aFont;
			}
			set { aFont = value; }
		}
		public SolidBrush SigningBrush
		{
			get { 
				if (aBrush == null )
				{
					return new SolidBrush(Color.FromArgb(32, 68, 127));
				}
				return aBrush; 
			}
			set { aBrush = value; }
		}
		public SolidBrush ChartBackground
		{
			get 
			{ 
				if (cbgBrush == null) 
				{
					return new SolidBrush(Color.White);
				}
				return cbgBrush;
			}
			set 
			{	
				cbgBrush = value; 
			}
		}
		public SolidBrush Background
		{
			get 
			{
				if (bgBrush == null) 
				{
					return new SolidBrush(Color.White);
				}
				return bgBrush;
			}
			set 
			{ 
				this.bgBrush = value; 
			}
		}
	}

	/// <summary>
	/// Extends the base settings, and its three getters follow the same null-means-default rule.
	/// </summary>
	public class ComplexChartConfiguration : ChartConfiguration 
	{
		private Pen borderColor = null;
		private SolidBrush evenColor = null;
		private SolidBrush oddColor = null;

		public SolidBrush EvenColor
		{
			get { 
				if (evenColor == null)
				{
					return new SolidBrush(Color.FromArgb(49, 89, 156));
				}
				return evenColor; 
			}
			set { evenColor = value; }
		}

		public SolidBrush OddColor
		{
			get { 
				if (oddColor == null)
				{
					return new SolidBrush(Color.FromArgb(0, 51, 102));
				}
				return oddColor; 
			}
			set { oddColor = value; }
		}

		public Pen BorderColor
		{
			get { 
				if (borderColor == null) 
				{
					// Unlike the other defaults, this returns the shared system pen rather than a
					// new object.
					return Pens.Black;
				}
				return borderColor;	
			}
			set { borderColor = value; }		
		}
	}
}
