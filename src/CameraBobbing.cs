/*
 * Moves this object through serialized look positions one tween at a time, then zooms the main
 * camera in and makes the dialog's next button clickable. Start sets the renderer's sorting layer,
 * builds a quad covering the camera view and starts at index zero. Each move's completion callback
 * starts the next, and the zoom rebuilds the quad on every update so it tracks the shrinking view.
 */
using DG.Tweening;
using UnityEngine;

public class CameraBobbing : MonoBehaviour
{
    [SerializeField]
    private MeshFilter _meshFilter;

    [SerializeField]
    private SimpleDialogUIController _dialogUIController;
    [SerializeField]
    private Vector2[] _lookPositions;
    private Mesh _mesh;



    void Start()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = _sortingLayerName;
        CreateMaskMesh(true);
        Bob(0);
    }

    void Bob(int bobbingIndex)
    {
        var newPosition = transform.position;

        // Past the last position, or at once if the array is empty, the camera zooms to
        // orthographic size 1.5 over 1.5 s after a 0.25 s delay.
        if (bobbingIndex >= _lookPositions.Length)
        {
            Camera.main.DOOrthoSize(1.5f, 1.5f)
            .SetEase(Ease.OutBack)
            .SetDelay(0.25f)
            .OnUpdate(() =>
            {
                CreateMaskMesh();
            })
            .OnComplete(() =>
            {
                _dialogUIController.ShowNextButton();
            });
            return;
        }

        newPosition = _lookPositions[bobbingIndex];
        // The Vector2 converts with z of 0, so z is set to -10 after the copy.
        newPosition.z = -10;

        transform
        .DOMove(newPosition, Random.Range(1, 1.5f))
        .SetEase(Ease.Linear)
        .SetDelay(Random.Range(0.125f, 0.25f))
        .OnComplete(() =>
        {
            bobbingIndex++;
            Bob(bobbingIndex);
        });
    }

    /// <summary>
    /// Maps viewport corners (0,0) and (1,1) to world space and then into this object's local space
    /// at z 0.5. Vertices run bottom-left, top-left, top-right, bottom-right. Only the initializing
    /// call sets triangles 0-1-2 and 0-2-3 and the UVs; later calls just move the vertices.
    /// </summary>
    private void CreateMaskMesh(bool initialize = false)
    {
        float meshZPosition = 0.5f;

        _mesh = _meshFilter.mesh;

        if (_mesh == null)
        {
            _mesh = new Mesh();
        }

        Vector3[] vertices = new Vector3[4];

        Vector3 p1 = transform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(Vector3.zero));
        Vector3 p2 = transform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(Vector3.one));

        p1.z = meshZPosition;
        p2.z = meshZPosition;

        vertices[0] = p1;
        vertices[2] = p2;
        vertices[1] = new Vector3(p1.x, p2.y, meshZPosition);
        vertices[3] = new Vector3(p2.x, p1.y, meshZPosition);
        _mesh.vertices = vertices;

        if (initialize)
        {
            Vector2[] uv = new Vector2[4];
            int[] triangles = new int[6];

            uv[0] = Vector2.zero;
            uv[2] = Vector2.one;
            uv[1] = new Vector2(0, 1);
            uv[3] = new Vector2(1, 0);

            triangles[0] = 0;
            triangles[1] = 1;
            triangles[2] = 2;

            triangles[3] = 0;
            triangles[4] = 2;
            triangles[5] = 3;

            _mesh.triangles = triangles;
            _mesh.uv = uv;
        }


        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        _meshFilter.mesh = _mesh;
    }

    [SerializeField]
    private string _sortingLayerName = "Foreground";
}
