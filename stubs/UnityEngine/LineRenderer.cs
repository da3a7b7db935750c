// Stand-in for Unity's LineRenderer: a polyline whose points are kept for reading.
namespace UnityEngine {
    public class LineRenderer : Renderer {
        Vector3[] m_Positions = new Vector3[2];

        public void SetPosition( int index, Vector3 position ) {
            if ( index < 0 || index >= m_Positions.Length ) {
                throw new System.IndexOutOfRangeException( "LineRenderer.SetPosition index out of bounds!" );
            }
            m_Positions[index] = position;
        }

        // Stand-in only (later Unity API): reading the points back.
        public Vector3 GetPosition( int index ) {
            return m_Positions[index];
        }
    }
}
