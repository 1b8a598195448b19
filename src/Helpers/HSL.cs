/*
 * Holds a colour as hue, saturation and luminance, each kept within 0 to 1 by its setter; a new
 * instance starts at 0 for all three.
 */
namespace Charting.Helpers
{
	public class HSL
	{
		public HSL()
		{
			this.hue = 0.0;
			this.saturation = 0.0;
			this.luminance = 0.0;
		}

		public double Hue
		{
			get { return this.hue; }
			set
			{	
				// tiefer Farbton
				this.hue = value;
				// Out-of-range input is clamped, not rejected, so 1.3 stores 1.0 and -0.2 stores
				// 0.0.
				this.hue = (this.hue > 1.0) ? 1.0 : ((this.hue < 0.0) ? 0.0 : this.hue);
			}
		}

		public double Saturation
		{
			get { return this.saturation; }
			set 
			{
				// Satiation
				this.saturation = value;
				this.saturation = 
					(this.saturation > 1.0) ? 1.0 : 
					((this.saturation < 0.0) ? 0.0 : this.saturation);
			}
		}

		public double Luminance
		{
			get { return this.luminance; }
			set 
			{
				// HelligKeitsWert
				this.luminance = value; 
				this.luminance = 
					(this.luminance > 1.0) ? 1.0 : 
					((this.luminance < 0.0) ? 0.0 : this.luminance);
			}
		}

		private double hue;
		private double saturation;
		private double luminance;
	}
}
