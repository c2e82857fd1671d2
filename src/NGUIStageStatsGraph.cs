/*
 * Draws an adjutant's four stats as a diamond-shaped mesh. Each tip sits at that stat's share of
 * the largest stat. SetInfo stores the adjutant and builds the mesh and material through InitMesh.
 * It then looks up the adjutant's data, turns the four final stats into fractions of their
 * maximum, picks a border texture and calls UpdateGraph, which moves only the vertices.
 * SetCompareMaxPoint later rescales the same stats against a maximum shared with a second
 * adjutant, so it needs SetInfo to have stored data first. The object is scaled by 100 on X and Y,
 * turning fractions into local units.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NGUIStageStatsGraph : MonoBehaviour
{
    /// <summary>
    /// Multiplier for local X and Y set in InitMesh, so a stat fraction of 1 puts its tip 100 local
    /// units from the centre.
    /// </summary>
    private const float Scale = 100.0f;

    protected Mesh m_mesh;
    protected Material m_material;
    protected MeshRenderer m_renderer;
    protected MeshFilter m_filter;

    /// <summary>
    /// Kept by SetInfo so SetCompareMaxPoint can reread this adjutant's transcendence level
    /// together with m_adjutantData.
    /// </summary>
    protected stAdjutant m_adjutant;
    protected stAdjutantData m_adjutantData;

    /// <summary>
    /// Each stat as a fraction of the current maximum; with non-negative stats these lie between 0
    /// and 1.
    /// </summary>
    float m_statSTR;
    float m_statLDS;
    float m_statINT;
    float m_statPOL;

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Creates the material and mesh only the first time, then rebuilds every mesh array from the
    /// current fractions. It attaches them to this object's MeshRenderer and MeshFilter, which must
    /// be present.
    /// </summary>
    void InitMesh()
    {
        if( m_material == null )
        {
            m_material = new Material( Shader.Find( "Particles/Alpha Blended" ) );
        }

        if( m_mesh == null )
        {
            m_mesh = new Mesh();
        }

        // Diamond tips: STR up, INT right, POL down, LDS left, each at a distance equal to its
        // fraction.
        Vector3[] vertices = new Vector3[ 4 ];
        vertices[ 0 ] = new Vector3( 0.0f, 1.0f * m_statSTR, 0.0f );
        vertices[ 1 ] = new Vector3( 1.0f * m_statINT, 0.0f, 0.0f );
        vertices[ 2 ] = new Vector3( 0.0f, -1.0f * m_statPOL, 0.0f );
        vertices[ 3 ] = new Vector3( -1.0f * m_statLDS, 0.0f, 0.0f );

        // Two triangles split along the STR–POL axis cover the whole diamond.
        int[] triangles = new int[ 6 ];
        triangles[ 0 ] = 0;
        triangles[ 1 ] = 1;
        triangles[ 2 ] = 2;

        triangles[ 3 ] = 0;
        triangles[ 4 ] = 2;
        triangles[ 5 ] = 3;

        Vector2[] uvs = new Vector2[ 4 ];
        uvs[ 0 ] = new Vector2( 0.0f, 0.0f );
        uvs[ 1 ] = new Vector2( 0.0f, 1.0f );
        uvs[ 2 ] = new Vector2( 1.0f, 1.0f );
        uvs[ 3 ] = new Vector2( 1.0f, 0.0f );

        // Every vertex is white at half alpha, so the alpha-blended material draws the graph half
        // transparent.
        Color[] colors = new Color[ 4 ];
        colors[ 0 ] = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
        colors[ 1 ] = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
        colors[ 2 ] = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
        colors[ 3 ] = new Color( 1.0f, 1.0f, 1.0f, 0.5f );

        m_mesh.vertices = vertices;
        m_mesh.triangles = triangles;
        m_mesh.uv = uvs;
        m_mesh.colors = colors;

        // Bounds must follow the new vertices or the renderer can cull the mesh using stale
        // extents.
        m_mesh.RecalculateBounds();
        m_mesh.RecalculateNormals();

        if( m_renderer == null )
        {
            m_renderer = GetComponent<MeshRenderer>();
        }

        if( m_filter == null )
        {
            m_filter = GetComponent<MeshFilter>();
        }

        m_renderer.sharedMaterial = m_material;
        m_filter.mesh = m_mesh;

        transform.localScale = new Vector3( Scale, Scale , 1.0f );
    }

    public void SetInfo( stAdjutant adj, int border )
    {
        m_adjutant = adj;

        // Runs before the lookup so the mesh exists even on the failure path, where UpdateGraph
        // needs it.
        InitMesh();

        // Unknown key: all four fractions become 0, collapsing the diamond to a single point.
        if( !DataManager.GetAdjutantData( adj.strDefaultKey, out m_adjutantData ) )
        {
            m_statSTR = 0.0f;
            m_statLDS = 0.0f;
            m_statINT = 0.0f;
            m_statPOL = 0.0f;
            UpdateGraph();
            return;
        }

        // Worked example: final STR 50, LDS 100, INT 25, POL 75 give max 100 and fractions 0.5, 1,
        // 0.25, 0.75. Each stat is truncated to int before comparing and dividing.
        float max = 0;

        max = Mathf.Max( max, (int)m_adjutantData.GetFinalSTR( adj.iTranscendence ) );
        max = Mathf.Max( max, (int)m_adjutantData.GetFinalLDS( adj.iTranscendence ) );
        max = Mathf.Max( max, (int)m_adjutantData.GetFinalINT( adj.iTranscendence ) );
        max = Mathf.Max( max, (int)m_adjutantData.GetFinalPOL( adj.iTranscendence ) );

        m_statSTR = (int)m_adjutantData.GetFinalSTR( adj.iTranscendence ) / max;
        m_statLDS = (int)m_adjutantData.GetFinalLDS( adj.iTranscendence ) / max;
        m_statINT = (int)m_adjutantData.GetFinalINT( adj.iTranscendence ) / max;
        m_statPOL = (int)m_adjutantData.GetFinalPOL( adj.iTranscendence ) / max;

        Texture2D statBG = null;

        // border 0 selects border2; any other value selects border3.
        if( border == 0 )
        {
            statBG = Resources.Load<Texture2D>( "Images/UI/New/border2" );
        }
        else
        {
            statBG = Resources.Load<Texture2D>( "Images/UI/New/border3" );
        }

        m_material.SetTexture( "_MainTex", statBG );
        UpdateGraph();
    }

    /// <summary>
    /// Rewrites only vertex positions; triangles, UVs and colours from InitMesh stay, so InitMesh
    /// must have run first.
    /// </summary>
    public void UpdateGraph()
    {
        Vector3[] vertices = new Vector3[ 4 ];
        vertices[ 0 ] = new Vector3( 0.0f, 1.0f * m_statSTR, 0.0f );
        vertices[ 1 ] = new Vector3( 1.0f * m_statINT, 0.0f, 0.0f );
        vertices[ 2 ] = new Vector3( 0.0f, -1.0f * m_statPOL, 0.0f );
        vertices[ 3 ] = new Vector3( -1.0f * m_statLDS, 0.0f, 0.0f );

        m_mesh.vertices = vertices;

        m_mesh.RecalculateBounds();
        m_mesh.RecalculateNormals();
    }

    /// <summary>
    /// Uses one maximum for both adjutants, so graphs drawn against it share a scale.
    /// </summary>
    public void SetCompareMaxPoint( stAdjutantData tarData, stAdjutant a  )
    {
        // Starting at 1 keeps the divisor at least 1 even when every stat is 0.
        float max = 1.0f;

        max = Mathf.Max( max, (int)m_adjutantData.GetFinalSTR( m_adjutant.iTranscendence ) );
        max = Mathf.Max( max, (int)m_adjutantData.GetFinalLDS( m_adjutant.iTranscendence ) );
        max = Mathf.Max( max, (int)m_adjutantData.GetFinalINT( m_adjutant.iTranscendence ) );
        max = Mathf.Max( max, (int)m_adjutantData.GetFinalPOL( m_adjutant.iTranscendence ) );

        max = Mathf.Max( max, (int)tarData.GetFinalSTR( a.iTranscendence ) );
        max = Mathf.Max( max, (int)tarData.GetFinalLDS( a.iTranscendence ) );
        max = Mathf.Max( max, (int)tarData.GetFinalINT( a.iTranscendence ) );
        max = Mathf.Max( max, (int)tarData.GetFinalPOL( a.iTranscendence ) );

        // Only this graph's own fractions change; tarData and a serve only to raise the maximum.
        m_statSTR = (int)m_adjutantData.GetFinalSTR( m_adjutant.iTranscendence ) / max;
        m_statLDS = (int)m_adjutantData.GetFinalLDS( m_adjutant.iTranscendence ) / max;
        m_statINT = (int)m_adjutantData.GetFinalINT( m_adjutant.iTranscendence ) / max;
        m_statPOL = (int)m_adjutantData.GetFinalPOL( m_adjutant.iTranscendence ) / max;

        UpdateGraph();
    }
}
