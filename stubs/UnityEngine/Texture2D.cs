// Stand-in for Unity's Texture2D: texels in memory (row 0 at the bottom), repeat wrap, bilinear sampling.
using System;

namespace UnityEngine {
    public class Texture2D : Texture {
        Color[] m_Pixels;

        public Texture2D( int width, int height ) {
            if ( width <= 0 || height <= 0 ) {
                throw new ArgumentException( "Texture2D needs a positive size." );
            }
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        static int Wrap( int i, int size ) {
            int r = i % size;
            return r < 0 ? r + size : r;
        }

        public void SetPixel( int x, int y, Color color ) {
            m_Pixels[Wrap( y, m_Height ) * m_Width + Wrap( x, m_Width )] = color;
        }

        public Color GetPixel( int x, int y ) {
            return m_Pixels[Wrap( y, m_Height ) * m_Width + Wrap( x, m_Width )];
        }

        // Texel i's centre is at (i + 0.5) / width; between centres the four neighbours blend.
        public Color GetPixelBilinear( float u, float v ) {
            float fx = u * m_Width - 0.5f;
            float fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor( fx );
            int y0 = (int)Math.Floor( fy );
            float tx = fx - x0;
            float ty = fy - y0;
            Color bottom = Blend( GetPixel( x0, y0 ), GetPixel( x0 + 1, y0 ), tx );
            Color top = Blend( GetPixel( x0, y0 + 1 ), GetPixel( x0 + 1, y0 + 1 ), tx );
            return Blend( bottom, top, ty );
        }

        static Color Blend( Color a, Color b, float t ) {
            return new Color(
                a.r + ( b.r - a.r ) * t,
                a.g + ( b.g - a.g ) * t,
                a.b + ( b.b - a.b ) * t,
                a.a + ( b.a - a.a ) * t );
        }
    }
}
