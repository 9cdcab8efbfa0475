/*
 * Turns a landform's surface polyline into stacked, coloured 2D meshes parented under
 * terrainContainer. ConfigureColors must run first, because the coroutines index the layers array
 * it builds from the current theme. IllustrateLandform offsets every surface point once per layer
 * into terrainVerts. For each layer, GenerateMeshes_Coroutine then rounds every interior corner
 * with a tangent circle and builds one mesh per corner, plus a quad joining it to the previous
 * corner. Each layer's mesh list is appended to landform.Meshes, and unless drawing immediately
 * the work is spread over frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainIllustrator : MonoBehaviour {
    /// <summary>
    /// Per-layer settings: depth is how far the layer's vertices are pushed below the surface,
    /// zIndex is the world z given to its GameObjects, and layerIndex is its slot in layers and in
    /// the inner dimension of terrainVerts.
    /// </summary>
    private struct Layer {
        public float depth;
        public Color color;
        public float zIndex;
        public int layerIndex;
    }

    public static TerrainIllustrator Instance;

    /// <summary>
    /// Depths in world units, from the surface layer (no offset) to the deepest. Each is used as a
    /// vertical drop and is also multiplied by the tangent of the side-shift angle, so deeper
    /// layers also shift further sideways.
    /// </summary>
    public const float FIRST_LAYER_DEPTH = 0f;
    public const float SECOND_LAYER_DEPTH = 0.04f;
    public const float THIRD_LAYER_DEPTH = 0.2f;
    public const float FOURTH_LAYER_DEPTH = 1.2f;
    public const float FIFTH_LAYER_DEPTH = 2.4f;

    public const float BOTTOM_LIMIT = -100f;

    /// <summary>
    /// Height of the filler below each corner piece's lower tangent point; edge pieces, Hill
    /// landforms and the last layer use four times this, 24 units.
    /// </summary>
    private const float MESH_PIECE_DEPTH = 6f;
    private const int NUM_VERTS_YIELD_THRESHOLD = 10;
    public float CAMERA_BOTTOM_LIMIT;

    public Material material;
    public GameObject terrainContainer;
    public GameObject illustrationLayerPrefab;

    /// <summary>
    /// Arc points inserted strictly between the two tangent points of each rounded corner, and the
    /// radius of that circle; each corner mesh has NUM_VERTS_ON_CORNERS + 4 vertices, 14 here.
    /// </summary>
    private int NUM_VERTS_ON_CORNERS = 10;
    private float cornerRadius = 0.67f;
    private Layer[] layers;
    /// <summary>
    /// Offset points indexed [point][layer]. Each IllustrateLandform run rebuilds it, and
    /// GenerateMeshes_Coroutine reads it over later frames, so it holds whichever landform was
    /// prepared last.
    /// </summary>
    private Vector2[][] terrainVerts;
    private List<Mesh> startingPlatformMeshes;

    public List<Mesh> StartingPlatformMeshes {
        get { return startingPlatformMeshes; }
    }

    private void Awake() {
        Instance = this;
        // orthographicSize is half the view height, so the limit is one full view height below y =
        // 0; a size of 5 gives -10.
        CAMERA_BOTTOM_LIMIT = -Camera.main.orthographicSize * 2;
    }

    public void InitializeIllustration() {
        ConfigureColors();
        // Cancels any illustration still running on this behaviour, after the layers have been
        // rebuilt from the theme.
        StopAllCoroutines();
    }

    /// <summary>
    /// Rebuilds the five layers in depth order from the theme's five terrain colours. Each zIndex
    /// is offset from the container's z: small positive offsets for the first two layers, and -1,
    /// -2 and -3 for the others.
    /// </summary>
    public void ConfigureColors() {
        Theme currentTheme = ThemeManager.Instance.CurrentTheme;
        this.layers = new Layer[5];
       
        Layer firstLayer = new Layer();
        firstLayer.depth = FIRST_LAYER_DEPTH;
        firstLayer.color = currentTheme.FirstTerrainColor;
        firstLayer.zIndex = this.terrainContainer.transform.position.z + 0.05f;
        firstLayer.layerIndex = 0;
        layers[0] = firstLayer;

        Layer secondLayer = new Layer();
        secondLayer.depth = SECOND_LAYER_DEPTH;
        secondLayer.color = currentTheme.SecondTerrainColor;
        secondLayer.zIndex = this.terrainContainer.transform.position.z + SECOND_LAYER_DEPTH;
        secondLayer.layerIndex = 1;
        layers[1] = secondLayer;

        Layer thirdLayer = new Layer();
        thirdLayer.depth = THIRD_LAYER_DEPTH;
        thirdLayer.color = currentTheme.ThirdTerrainColor;
        thirdLayer.zIndex = this.terrainContainer.transform.position.z - 1f;
        thirdLayer.layerIndex = 2;
        layers[2] = thirdLayer;

        Layer fourthLayer = new Layer();
        fourthLayer.depth = FOURTH_LAYER_DEPTH;
        fourthLayer.color = currentTheme.FourthTerrainColor;
        fourthLayer.zIndex = this.terrainContainer.transform.position.z - 2f;
        fourthLayer.layerIndex = 3;
        layers[3] = fourthLayer;

        Layer fifthLayer = new Layer();
        fifthLayer.depth = FIFTH_LAYER_DEPTH;
        fifthLayer.color = currentTheme.FifthTerrainColor;
        fifthLayer.zIndex = this.terrainContainer.transform.position.z - 3f;
        fifthLayer.layerIndex = 4;
        layers[4] = fifthLayer;
    }
    
    public void IllustrateLandform(Landform landform, float[] abscissas, float[] ordinates, float peakOrdinate, bool illustrateImmediately = false) {
        StartCoroutine(IllustrateLandform_Coroutine(landform, abscissas, ordinates, peakOrdinate, illustrateImmediately));
    }

    /// <summary>
    /// Throws when the coordinate arrays differ in length. It first fills terrainVerts for all
    /// points and layers, then creates one object per layer and generates that layer's meshes.
    /// </summary>
    IEnumerator IllustrateLandform_Coroutine(Landform landform, float[] abscissas, float[] ordinates, float peakOrdinate, bool illustrateImmediately) {
        if (abscissas.Length != ordinates.Length) {
            throw new System.Exception("Exception: Abscissas and ordinates arrays must have the same length.");
        }

        int numPoints = abscissas.Length;
        this.terrainVerts = new Vector2[numPoints][];

        for (int i = 0; i < numPoints; i++) {
            this.terrainVerts[i] = new Vector2[this.layers.Length];            
            
            Vector2 P1 = new Vector2(abscissas[i], ordinates[i]);
        
            float terrainNormalAngle = 0;
            if (i <= 1) {
                terrainNormalAngle = 1.13446f;
            } else if (i > 0 && i < numPoints - 2) {
                Vector2 P0 = new Vector2(abscissas[i - 1], ordinates[i - 1]);
                Vector2 P2 = new Vector2(abscissas[i + 1], ordinates[i + 1]);
                Vector2 v1 = P0 - P1;
                Vector2 v2 = P2 - P1;
                float anglev1 = Mathf.Atan2(v1.y, v1.x);
                float anglev2 = Mathf.Atan2(v2.y, v2.x);
                
                float averageAngle = (anglev1 + anglev2) / 2;
                // Gives +1 when the mean neighbour-direction angle lies in (-π/2, 0) or (π/2, π],
                // otherwise -1. Example: with P0 one unit down-left and P2 one unit up-right, the
                // angles are -3π/4 and π/4. Their mean is -π/4, so the side-shift angle is +π/4.
                // The first two points use a fixed angle and the last two its negation.
                int directionMultiplier = ((Mathf.Abs(averageAngle) < Mathf.PI / 2 && averageAngle < 0) || (Mathf.Abs(averageAngle) > Mathf.PI / 2 && averageAngle > 0)) ? 1 : -1;
                terrainNormalAngle = (Mathf.PI / 4) * directionMultiplier;
            } else if (i <= numPoints - 1) {
                terrainNormalAngle = -1.13446f;
            } 

            for (int j = 0; j < this.layers.Length; j++) {
                // At a mountain's peak, where the ordinate is within 0.01 of peakOrdinate, the
                // angle is quartered. For depth 2.4, π/4 shifts x by 2.4, but at the peak
                // tan(π/16)·2.4 ≈ 0.48. The vertical drop is unchanged.
                float layerSpacingFactor = landform is Mountain && Mathf.Abs(ordinates[i] - peakOrdinate) <= 0.01f ? 0.25f : 1;
                float abscissa = P1.x + Mathf.Tan(terrainNormalAngle * layerSpacingFactor) * this.layers[j].depth;
                float ordinate = P1.y - this.layers[j].depth;
                this.terrainVerts[i][j] = new Vector2(abscissa, ordinate);
            }
        }

        for (int layerIndex = 0; layerIndex < this.layers.Length; layerIndex++) {
            GameObject newLayer = Instantiate(this.illustrationLayerPrefab, this.terrainContainer.transform);
            newLayer.name = "Layer" + layerIndex;
            Vector3 position = newLayer.transform.position;
            position.z = this.layers[layerIndex].zIndex;
            newLayer.transform.position = position;
            MeshFilter meshFilter = newLayer.AddComponent<MeshFilter>();
            
            // Immediate mode starts every layer without waiting. Otherwise each layer's generation
            // completes, plus one more frame, before the next layer begins.
            if (illustrateImmediately) {
                StartCoroutine(GenerateMeshes_Coroutine(layers[layerIndex], numPoints, true, landform));
            } else {
                yield return StartCoroutine(GenerateMeshes_Coroutine(layers[layerIndex], numPoints, false, landform));
            }

            MeshRenderer meshRenderer = newLayer.AddComponent<MeshRenderer>();
            Material material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));

            meshRenderer.material = material;

            if (!illustrateImmediately) {
                yield return null;
            }
        }
    }
        
    /// <summary>
    /// Builds every piece of one layer as its own GameObject at the layer's z, coloured through
    /// vertex colours. forceDeepDepth, set for the deepest layer and for any Hill, gives all pieces
    /// the tall filler.
    /// </summary>
    IEnumerator GenerateMeshes_Coroutine(Layer layer, int numPoints, bool illustrateImmediately, Landform landform) {
        bool forceDeepDepth = layer.layerIndex == this.layers.Length - 1 || landform is Hill;
        int numVertsProcessedSinceLastYielded = 0;
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Mesh> meshes = new List<Mesh>(numPoints * 2);
        Vector3 previousPieceLowerCorner = Vector3.zero;
        Vector3 previousPieceUpperCorner = Vector3.zero;

        Vector2 P0, C, CP0, CP2, P2;
        
        for (int i = 1; i < numPoints - 1; i++) {
            verts.Clear();
            tris.Clear();

            /*
             * Primero obtenemos todos los puntos necesarios para las curvas.
             */         
            Vector2 P1 = new Vector2(this.terrainVerts[i][layer.layerIndex].x, this.terrainVerts[i][layer.layerIndex].y - layer.depth);
            P0 = new Vector2(this.terrainVerts[i - 1][layer.layerIndex].x, this.terrainVerts[i - 1][layer.layerIndex].y - layer.depth);
            P2 = new Vector2(this.terrainVerts[i + 1][layer.layerIndex].x, this.terrainVerts[i + 1][layer.layerIndex].y - layer.depth);
            
            // P0, P1 and P2 are lowered by layer.depth on top of the offset already stored in
            // terrainVerts. The corner at P1 is replaced by a circle tangent to both segments: P0
            // and P2 become the tangent points and C the centre.
            TangentCircleResult tangentCircleResult = GetCircleTangentToTwoLines(P1, P0, P2, this.cornerRadius);
            P0 = tangentCircleResult.FirstIntersectionPoint;
            P2 = tangentCircleResult.SecondIntersectionPoint;
            C = tangentCircleResult.Circle.Center;
            
            CP0 = P0 - C;
            CP2 = P2 - C;

            // Near-zero components are snapped to 0 so Atan2 returns exact axis angles. For
            // example, (1, -0.005) would give about -0.005, which NormalizeAngle turns into nearly
            // 2π instead of 0, changing the span below by almost 2π.
            if (Mathf.Abs(CP0.x) <= 0.01f) {
                CP0.x = 0f;
            }

            if (Mathf.Abs(CP0.y) <= 0.01f) {
                CP0.y = 0f;
            }

            if (Mathf.Abs(CP2.x) <= 0.01f) {
                CP2.x = 0f;
            }

            if (Mathf.Abs(CP2.y) <= 0.01f) {
                CP2.y = 0f;
            }

            float CP0Angle = NormalizeAngle(Mathf.Atan2(CP0.y, CP0.x));
            float CP2Angle = NormalizeAngle(Mathf.Atan2(CP2.y, CP2.x));
            // Both angles lie in [0, 2π), and the span is split into NUM_VERTS_ON_CORNERS + 1
            // steps. The loop fills steps 1 to 10 and leaves the endpoints to P0 and P2; from 0 to
            // π/2 each step is π/22.
            float angleIncrement = (CP2Angle - CP0Angle) / (this.NUM_VERTS_ON_CORNERS + 1);

            float minY = Mathf.Min(P0.y, P2.y);
            float meshPieceDepth = forceDeepDepth || i <= 2 || i >= numPoints - 3 ? MESH_PIECE_DEPTH * 4 : MESH_PIECE_DEPTH;
            
            // This vertex order is relied on below: 0 is under P0, 1 is P0, 2 to 11 are the arc,
            // 12 is P2 and 13 is under P2. Both bottom vertices sit below the lower of P0 and P2.
            verts.Add(new Vector3(P0.x, minY - meshPieceDepth, 0));
            verts.Add(new Vector3(P0.x, P0.y, 0));

            // Agregamos todos los vértices intermedios en la esquina.
            for (int k = 0; k < NUM_VERTS_ON_CORNERS; k++) {
                verts.Add(new Vector3(C.x + this.cornerRadius * Mathf.Cos(CP0Angle + angleIncrement * (k + 1)),
                                      C.y + this.cornerRadius * Mathf.Sin(CP0Angle + angleIncrement * (k + 1))));
            }

            verts.Add(new Vector3(P2.x, P2.y, 0));
            verts.Add(new Vector3(P2.x, minY - meshPieceDepth, 0));

            GameObject newLayer = Instantiate(this.illustrationLayerPrefab, this.terrainContainer.transform);
            newLayer.name = "Layer" + i;
            Vector3 position = newLayer.transform.position;
            position.z = layer.zIndex;
            newLayer.transform.position = position;
            MeshFilter meshFilter = newLayer.AddComponent<MeshFilter>();
            Mesh mesh = new Mesh();
            
            int numVerts = verts.Count;

            // Builds a fan around vertex 13 (under P2) out of triangles (13, 13-j, 14-j), ending
            // with (13,1,2) at j = 12. The extra triangle (13,0,1) closes the left side down to
            // vertex 0.
            for (int j = 1; j <= NUM_VERTS_ON_CORNERS + 2; j++) {
                tris.Add(numVerts - 1);
                tris.Add(numVerts - j - 1);
                tris.Add(numVerts - j);
            }

            tris.Add(numVerts - 1);
            tris.Add(numVerts - NUM_VERTS_ON_CORNERS - 4);
            tris.Add(numVerts - NUM_VERTS_ON_CORNERS - 3);

            mesh.vertices = verts.ToArray();
            mesh.triangles = tris.ToArray();
           
            Color[] colors = new Color[numVerts];

            for (int j = 0; j < numVerts; j++) {
                colors[j] = layer.color;
            }

            mesh.colors = colors;

            meshFilter.mesh = mesh;

            MeshRenderer meshRenderer = newLayer.AddComponent<MeshRenderer>();
            Material material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));
            meshRenderer.material = material;

            meshes.Add(mesh);

            if (i != 1) {
                newLayer = Instantiate(this.illustrationLayerPrefab, this.terrainContainer.transform);
                newLayer.name = "Layer" + i;
                position = newLayer.transform.position;
                position.z = layer.zIndex;
                newLayer.transform.position = position;
                meshFilter = newLayer.AddComponent<MeshFilter>();
                mesh = new Mesh();
                mesh.vertices = new Vector3[] { verts[numVerts - NUM_VERTS_ON_CORNERS - 4], verts[numVerts - NUM_VERTS_ON_CORNERS - 3], previousPieceLowerCorner, previousPieceUpperCorner };
                mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
                mesh.colors = new Color[] { layer.color, layer.color, layer.color, layer.color };

                meshFilter.mesh = mesh;

                meshRenderer = newLayer.AddComponent<MeshRenderer>();
                material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));
                meshRenderer.material = material;
                meshes.Add(mesh);
            }

            previousPieceLowerCorner = verts[numVerts - 1];
            previousPieceUpperCorner = verts[numVerts - 2];
            
            numVertsProcessedSinceLastYielded++;
            
            // The counter counts pieces, so a yield follows every tenth piece.
            if (!illustrateImmediately && numVertsProcessedSinceLastYielded >= NUM_VERTS_YIELD_THRESHOLD) {
                yield return null;
                numVertsProcessedSinceLastYielded = 0;
            }
        }

        // Lists arrive in layer order in both modes: in immediate mode the loop never yields, so
        // each call finishes before StartCoroutine returns.
        landform.Meshes.Add(meshes);
        
        yield return null;
    }

    /// <summary>
    /// Adds 2π to angles in [-π, 0), so Atan2 results fall in [0, 2π).
    /// </summary>
    private float NormalizeAngle(float angle) {
        if (angle < 0 && angle >= -Mathf.PI) {
            angle += 2 * Mathf.PI;
        }

        return angle;
    }

    /// <summary>
    /// alpha is half the angle between the unit rays toward the two points. The tangent points lie
    /// r/tan(alpha) along each ray, and the centre lies r/sin(alpha) along bisector b. At a right
    /// angle with r = 0.67, these are 0.67 and about 0.95. The point parameters are reused for the
    /// returned tangent points.
    /// </summary>
    private TangentCircleResult GetCircleTangentToTwoLines(Vector2 intersectionPoint, Vector2 firstLineUniquePoint, Vector2 secondLineUniquePoint, float circleRadius) {
        Vector2 v1 = firstLineUniquePoint - intersectionPoint;
        v1.Normalize();
        Vector2 v2 = secondLineUniquePoint - intersectionPoint;
        v2.Normalize();
        Vector2 b = (v1 + v2) / 2;
        b.Normalize();

        // Obtenemos el ángulo que se forma entre los dos vectores al centro y la línea a la que son perpendiculares (dividido 2).
        float alpha = Mathf.Acos((v1.x * v2.x + v1.y * v2.y) / (v2.magnitude * v1.magnitude)) / 2;

        // Con el ángulo, obtenemos la distancia entre el intersectionPoint y el punto de intersección del círculo y la linea.
        float distanceToTangentIntersection = circleRadius / Mathf.Tan(alpha);
        distanceToTangentIntersection = Mathf.Abs(distanceToTangentIntersection);
        
        // Obtenemos las coordenadas de los dos puntos de intersección del círculo y las líneas.
        v1 *= distanceToTangentIntersection;
        v2 *= distanceToTangentIntersection;

        firstLineUniquePoint = intersectionPoint + v1;
        secondLineUniquePoint = intersectionPoint + v2;

        float distanceToCenterPoint = circleRadius / Mathf.Sin(alpha);
        distanceToCenterPoint = Mathf.Abs(distanceToCenterPoint);

        // Obtenemos las coordenadas del punto centro del círculo.
        b *= distanceToCenterPoint;

        Circle circle = new Circle(b + intersectionPoint, circleRadius);

        return new TangentCircleResult(circle, firstLineUniquePoint, secondLineUniquePoint);
    }
}
