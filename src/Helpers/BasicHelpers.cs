/*
 * Supplies the color and text helpers used by the chart classes: a ten-color palette picked by
 * index, brush arrays sized to a value array, text measuring, and legend labels. setBrushes must
 * run before GetBrush because it stores the palette cycle length in the shared static modValue,
 * which every later GetBrush call reads.
 */
using System;
using System.Drawing;

namespace Charting.Helpers
{
    public class BasicHelpers
    {
        #region Chart TOOLS
        /// <summary>
        /// Number of palette entries cycled through. It stays zero until setBrushes runs, and
        /// GetBrush's modulo needs it nonzero.
        /// </summary>
        private static int modValue;
        internal static SolidBrush[] setBrushes(Array Values)
        {
            modValue = Values.Length;
            // Halving keeps the cycle within GetBrush's ten cases: 25 values give 25, 12, then 6,
            // so six colors repeat. Ten or fewer values keep their own count.
            while (modValue > 10)
            {
                modValue /= 2;
            }


            SolidBrush[] brushes = new SolidBrush[Values.Length];

            for (int b = 0; b < Values.Length; b++)
            {
                brushes[b] = GetBrush(b);
            }

            return brushes;
        }
        /// <summary>
        /// Builds one brush per value by cycling the given brushes, which must be non-empty. With
        /// exactly 2n+1 values for n brushes, cycling would put brushes[0] in the last slot, so the
        /// middle brush brushes[n/2] goes there instead. Example: 3 brushes and 7 values give b0 b1
        /// b2 b0 b1 b2 b1.
        /// </summary>
        internal static SolidBrush[] InsertMissingBrushes(SolidBrush[] brushes, Array Values)
        {
            int badValue;
            SolidBrush[] tempBrushes;

            tempBrushes = new SolidBrush[Values.Length];
            badValue = Values.Length;

            if (Values.Length == 2 * brushes.Length + 1)
            {
                badValue = Values.Length - 1;
                // brushes.Length / 2 is already integer division, so Floor leaves it unchanged.
                tempBrushes[tempBrushes.Length - 1] = brushes[(int)Math.Floor((double)(brushes.Length / 2))];
            }

            for (int i = 0; i < badValue; i++)
            {
                tempBrushes[i] = brushes[i % brushes.Length];
            }
            return tempBrushes;
        }
        /// <summary>
        /// Returns a new brush for the index taken modulo modValue. Since modValue is at most 10
        /// after setBrushes, a non-negative index always hits one of the ten cases, while a
        /// negative one keeps white.
        /// </summary>
        internal static SolidBrush GetBrush(int abrush)
        {
            SolidBrush brush = new SolidBrush(Color.White);


            abrush %= modValue;
            switch (abrush)
            {
                case 0:
                    brush = new SolidBrush(Color.FromArgb(251, 177, 164));
                    break;
                case 1:
                    brush = new SolidBrush(Color.FromArgb(207, 183, 139));
                    break;
                case 2:
                    brush = new SolidBrush(Color.FromArgb(255, 189, 113));
                    break;
                case 3:
                    brush = new SolidBrush(Color.FromArgb(180, 208, 150));
                    break;
                case 4:
                    brush = new SolidBrush(Color.FromArgb(248, 223, 122));
                    break;
                case 5:
                    brush = new SolidBrush(Color.FromArgb(243, 148, 63));
                    break;
                case 6:
                    brush = new SolidBrush(Color.FromArgb(243, 97, 63));
                    break;
                case 7:
                    brush = new SolidBrush(Color.FromArgb(175, 229, 111));
                    break;
                case 8:
                    brush = new SolidBrush(Color.FromArgb(248, 125, 119));
                    break;
                case 9:
                    brush = new SolidBrush(Color.FromArgb(78, 170, 196));
                    break;
            }
            return brush;
        }

        /// <summary>
        /// Returns the measured size of the widest string, keeping the first one on ties. An empty
        /// array yields a zero size.
        /// </summary>
        internal static SizeF getLongestString(String[] IterationArray, Graphics graph, Font font)
        {

            SizeF tempSize = new SizeF();
            foreach (String s in IterationArray)
            {
                if (tempSize.Width < graph.MeasureString(s, font).Width)
                {
                    tempSize = graph.MeasureString(s, font);
                }
            }

            return tempSize;
        }

        /// <summary>
        /// Each label is the value's text, a space, then appendix, so an empty appendix still
        /// leaves a trailing space, as in "3.5 ".
        /// </summary>
        internal static String[] generateLegend(Array values, String appendix)
        {
            string[] b = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                b[i] = values.GetValue(i).ToString() + " " + appendix;
            }

            return b;
        }
        /// <summary>
        /// Pairs each legend entry with the value at the same index, so "Rent" and 3.5 give "Rent
        /// (3.5)". Values needs at least as many items as Legend.
        /// </summary>
        internal static String[] generateLegendWithParenthesis(Array Legend, Array Values)
        {
            string[] b = new string[Legend.Length];
            for (int i = 0; i < Legend.Length; i++)
            {

                b[i] = Legend.GetValue(i).ToString() + " (" + Values.GetValue(i).ToString() + ")";
            }
            return b;
        }
        #endregion
    }
}
