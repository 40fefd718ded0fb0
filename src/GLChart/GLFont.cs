/*
 * GLFont builds a texture atlas for 256 single-byte character codes, one Height-square cell each
 * in a 16x16 grid. First it reads each glyph's GDI ABC widths, then LoadKerning collects kerning
 * pairs. It then draws every character into its cell, shifted left by its leading offset. The
 * finished bitmap is passed to GLChart.GLCreateTexture, and Texture keeps the returned handle. The
 * device-context steps must each be released before the Graphics object draws again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace GLChart
{
    public class GLFont
    {
        public enum TextAligment
        {
            Right,
            Center,
            Left
        }
        /// <summary>
        /// Widths are pixel counts truncated from GDI's float A, B and C widths: space before the
        /// glyph, ink width, space after. kerning stays null unless that character starts a nonzero
        /// kerning pair.
        /// </summary>
        public struct GlyphInfo
        {
            public int width;
            public int preOffset;
            public int postOffet;
            public Dictionary<ushort, int> kerning;
        }

        /// <summary>
        /// Indexed by character code 0 to 255.
        /// </summary>
        public GlyphInfo[] Glyphs = new GlyphInfo[256];
        public int Height;
        public uint Texture;

        public GLFont(string name, float size, FontStyle style, GraphicsUnit unit)
        {
            
            var font = new Font(name, size, style, unit);
            
            Height = font.Height;

            // Example: Height 13 gives a 208x208 bitmap.
            var bitmap = new Bitmap(Height * 16, Height * 16, PixelFormat.Format32bppArgb);
            var gr = Graphics.FromImage(bitmap);
            gr.SmoothingMode = SmoothingMode.HighQuality;
            gr.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            var brush = new SolidBrush(Color.Transparent);
            gr.FillRectangle(brush, 0, 0, Height * 16-1, Height * 16-1);
            
            // While the HDC is held the Graphics object cannot draw, so ReleaseHdc must come
            // before LoadKerning and DrawString.
            IntPtr hdc = gr.GetHdc();
            IntPtr hfont = font.ToHfont();
            IntPtr oldFont = SelectObject(hdc, hfont);

            ABCFLOAT[] abc = new ABCFLOAT[256];
            // One call fills the widths for all codes 0 to 255.
            GetCharABCWidthsFloat(hdc, 0, 255, abc);
            for (int i = 0; i < 256; i++)
            {
                // The casts truncate toward zero, so -1.6 becomes -1.
                Glyphs[i].preOffset = (int)(abc[i].abcfA);
                Glyphs[i].width = (int)(abc[i].abcfB);
                Glyphs[i].postOffet = (int)(abc[i].abcfC);
            }
            // The font is deselected first: a font still selected in a DC is not deleted.
            SelectObject(hdc, oldFont);
            DeleteObject(hfont);
            gr.ReleaseHdc(hdc);
            // Runs after ReleaseHdc because LoadKerning takes its own HDC from the same Graphics.
            LoadKerning(gr, font);
            brush.Dispose();
            brush = new SolidBrush(Color.White);
            for (int i = 0; i < 256; i++)
            {
                byte[] intVal = new byte[] { (byte)i };
                // Byte i becomes a char through Encoding.Default, so the glyph drawn in cell i
                // depends on that encoding.
                char[] charVal = Encoding.Default.GetChars(intVal);
                var str = string.Format("{0}", charVal[0]);
                // Column and row of the cell: i = 65 gives x = 1, y = 4.
                var x = i % 16;
                var y = i / 16;
                // Example: Height 12, preOffset 1, column 1: 12 - 2 - 1 + 1 = 10 pixels from the
                // left.
                gr.DrawString(str, font, brush, x * Height - Height/6-Glyphs[i].preOffset+1, y * font.Height);
                
            }
            brush.Dispose();
            gr.Dispose();
            font.Dispose();

            // The bitmap stays: it is the texture.
            Texture=GLChart.GLCreateTexture(bitmap);
            
        }

        [StructLayout(LayoutKind.Sequential)]
        struct KERNINGPAIR
        {
            /// <summary>
            /// Character codes of the pair. iKernAmount is the spacing adjustment GDI reports for
            /// them.
            /// </summary>
            public UInt16 wFirst;
            public UInt16 wSecond;
            public int iKernAmount;
        }

        [DllImport("gdi32.dll")]
        static extern int GetKerningPairs(IntPtr hdc, int nNumPairs, [Out()] KERNINGPAIR[] lpkrnpair);

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject([In] IntPtr hObject);

        [StructLayout(LayoutKind.Sequential)]
        private struct ABCFLOAT
        {
            public float abcfA;
            public float abcfB;
            public float abcfC;
        }

        [DllImport("gdi32.dll")]
        static extern bool GetCharABCWidthsFloat(
           IntPtr hdc,
           int iFirstChar,
           int iLastChar,
           [Out()] ABCFLOAT[] lpABCF
        );

        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

        private void LoadKerning(Graphics g, Font font)
        {
            IntPtr hdc = g.GetHdc();
            IntPtr hfont = font.ToHfont();
            IntPtr oldFont = SelectObject(hdc, hfont);

            // Called with a null buffer, it returns the pair count. The array is then sized
            // exactly and filled by the second call. With zero pairs the loop does nothing.
            int count = GetKerningPairs(hdc, 0x7fff, null);
            KERNINGPAIR[] pairs = new KERNINGPAIR[count];
            GetKerningPairs(hdc, count, pairs);
            for (int i = 0; i < count; i++)
            {
                if (pairs[i].iKernAmount != 0)
                {
                    var c1 = (char)pairs[i].wFirst;
                    var c2 = (char)pairs[i].wSecond;

                    if (Glyphs[c1].kerning == null)
                    {
                        Glyphs[c1].kerning = new Dictionary<ushort, int>();
                    }
                    // For a repeated pair only the first amount is kept.
                    if (!Glyphs[c1].kerning.ContainsKey(c2) && pairs[i].iKernAmount != 0)
                    {
                        Glyphs[c1].kerning.Add(c2, pairs[i].iKernAmount);
                    }
                }
            }

            // Measures the widths again with the same font and overwrites the values the
            // constructor stored.
            var abc = new ABCFLOAT[256];
            GetCharABCWidthsFloat(
                hdc,
                0,
                255,
                abc);

            for (int i = 0; i < 256; i++)
            {
                Glyphs[i].preOffset = (int)(abc[i].abcfA);
                Glyphs[i].width = (int)(abc[i].abcfB);
                Glyphs[i].postOffet = (int)(abc[i].abcfC);
            }

            // The old font is restored before DeleteObject, as in the constructor.
            SelectObject(hdc, oldFont);
            DeleteObject(hfont);

            g.ReleaseHdc(hdc);

        }



    }
}
