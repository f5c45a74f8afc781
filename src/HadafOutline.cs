/*
 * Draws a flat aiming wedge as a mesh, with three dashed lines along its edges. The wedge reaches
 * further out as the power rises relative to SharedInfo.settings.MaxTankPower. Set places and
 * rotates the object, stores the power, then calls Rebuild to regenerate the vertices, triangles
 * and lines. Update re-applies the fill and line colours every frame using alpha.
 */
using UnityEngine;

public class HadafOutline : MonoBehaviour
{
    /// <summary>
    /// Power used to scale the wedge's length, relative to SharedInfo.settings.MaxTankPower; Set
    /// overwrites it before each rebuild.
    /// </summary>
    float _power = 100;
    MeshFilter meshFilter;

    public float radius = 208, alpha = 0.7f;

    public string MySortingLayer;
    public int MySortingOrderInLayer;

    public float cAngle;

    private void Start()
    {
        GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, alpha);
        GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
        GetComponent<Renderer>().sortingLayerName = MySortingLayer;
        GetComponent<Renderer>().sortingOrder = MySortingOrderInLayer;               
        meshFilter = GetComponent<MeshFilter>();        
    }

    public DashedLine line1, line2, line3;
    public void Rebuild()
    {
        // Rebuild may run before Start has cached the filter, so the renderer setup is repeated
        // here; the material colour is left to Update.
        if (meshFilter == null)
        {
            GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
            GetComponent<Renderer>().sortingLayerName = MySortingLayer;
            GetComponent<Renderer>().sortingOrder = MySortingOrderInLayer;
            meshFilter = GetComponent<MeshFilter>();
        }

        Mesh mesh = meshFilter.sharedMesh;

        // Assigning a new Mesh to meshFilter.mesh also makes it the shared mesh, so later rebuilds
        // reuse and clear this instance.
        if (mesh == null)
        {
            meshFilter.mesh = new Mesh();
            mesh = meshFilter.sharedMesh;
        }

        // Clear the mesh
        mesh.Clear();

        int transitions = 3;

        Vector3[] newVertices = new Vector3[transitions + 1];
        newVertices[0] = new Vector3(0, 0, 0);
        newVertices[1] = new Vector3(0, 0, 0);

        // The far corners sit at ±7° from local +x. For example, if power equals MaxTankPower and
        // radius is the default 208, the corners land near (206.4, ±25.3).
        var cornerX = radius * (_power / SharedInfo.settings.MaxTankPower) * Mathf.Cos(-7.0f * Mathf.Deg2Rad);
        var cornerY = radius * (_power / SharedInfo.settings.MaxTankPower) * Mathf.Sin(-7.0f * Mathf.Deg2Rad);
        newVertices[2] = new Vector3(cornerX, cornerY, 0);

        cornerX = radius * (_power / SharedInfo.settings.MaxTankPower) * Mathf.Cos(7.0f * Mathf.Deg2Rad);
        cornerY = radius * (_power / SharedInfo.settings.MaxTankPower) * Mathf.Sin(7.0f * Mathf.Deg2Rad);
        newVertices[3] = new Vector3(cornerX, cornerY, 0);

        // The three dashed lines trace the visible triangle's edges: origin to lower corner, lower
        // to upper corner, and back to the origin.
        line1.Init(newVertices[1], newVertices[2],  MySortingLayer, MySortingOrderInLayer);
        line2.Init(newVertices[2], newVertices[3],  MySortingLayer, MySortingOrderInLayer);
        line3.Init(newVertices[3], newVertices[1],  MySortingLayer, MySortingOrderInLayer);


        // Let's create the triangles using the generated vertices
        int currentPt = 1;
        int T_Size = transitions * 3;
        int[] newTriangles = new int[T_Size];

        // With 3 transitions the loop emits (1,0,2), (2,0,3) and (3,0,1). The last index wraps to
        // 1. Because vertices 0 and 1 both sit at the origin, only (2,0,3) has area.
        for (int i = 0; i < T_Size; i += 3)
        {
            newTriangles[i + 1] = 0;            
            newTriangles[i] = currentPt;

            if (i >= T_Size - 3)
                newTriangles[i + 2] = 1;
            else
                newTriangles[i + 2] = (currentPt + 1);

            currentPt++;
        }

        // Assign our mesh the newly created vertices and triangles
        mesh.vertices = newVertices;
        mesh.triangles = newTriangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    public void Set(Vector2 pos, float angle, float power)
    {
        transform.position = new Vector3(pos.x, pos.y, 0);
        cAngle = angle;
        _power = power;

        GetComponent<Renderer>().sortingLayerName = MySortingLayer;
        GetComponent<Renderer>().sortingOrder = MySortingOrderInLayer;
        // The Z rotation turns the wedge's local +x axis toward angle, in degrees.
        transform.rotation = Quaternion.Euler(0, 0, angle);

        Rebuild();
    }

    private void Update()
    {
        // Runs every frame and overrides the white colour set in Start with a light green fill.
        // The lines stay white. Both use alpha.
        Color c = new Color(0.5f, 1, 0.5f, alpha);
        Color lineColor = new Color(1, 1, 1, alpha);

        GetComponent<MeshRenderer>().material.color = c;

        line1.SetColor(lineColor);
        line2.SetColor(lineColor);
        line3.SetColor(lineColor);
    }
}
