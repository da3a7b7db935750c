// Stand-in for Unity's LineRenderer: a polyline whose points are kept for reading.
namespace UnityEngine {
    public class LineRenderer : Renderer {
        Vector3[] m_Positions = new Vector3[2];

        public void SetVertexCount( int count ) {
            Vector3[] positions = new Vector3[System.Math.Max( count, 0 )];
            System.Array.Copy( m_Positions, positions, System.Math.Min( m_Positions.Length, positions.Length ) );
            m_Positions = positions;
        }

        public void SetPosition( int index, Vector3 position ) {
            if ( index < 0 || index >= m_Positions.Length ) {
                throw new System.IndexOutOfRangeException( "LineRenderer.SetPosition index out of bounds!" );
            }
            m_Positions[index] = position;
        }

        // Stand-in only (later Unity API): reading the points back.
        public int positionCount {
            get { return m_Positions.Length; }
        }

        public Vector3 GetPosition( int index ) {
            return m_Positions[index];
        }
    }
}
