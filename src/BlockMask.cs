/*
 * Marks a ground area on the x-z plane that positions can be tested against, and hides its own
 * renderer. Start builds two shapes: an axis-aligned rect from position and local scale, and a
 * four-corner polygon from the object's real rotated corners. Contains uses the rect when there is
 * no y rotation and the polygon otherwise.
 */
using UnityEngine;


public class BlockMask : MonoBehaviour {
    public Rect rect;

    public Vector2[] vecPoly;


    /// <summary>
    /// When set, Contains reports false for any mob position.
    /// </summary>
    public bool bIgnoreMob = false;


    protected Rigidbody rigidBody;
    protected BoxCollider collider;


    // Use this for initialization
    void Start()
    {
        if (renderer != null)
            renderer.enabled = false;

            // The rect is centered on the object. A scale of 4 by 2 at (10, y, 6) gives a rect
            // from x 8 to 12 and z 5 to 7, with local y scale standing for the z extent.
            rect = new Rect(transform.position.x - (transform.localScale.x/2), transform.position.z - (transform.localScale.y/2), transform.localScale.x, transform.localScale.y);

            GameObject[] points = new GameObject[] {
                new GameObject(name + "_P0"),
                new GameObject(name + "_P1"),
                new GameObject(name + "_P2"),
                new GameObject(name + "_P3")
            };

            points[0].transform.parent = transform;
            points[1].transform.parent = transform;
            points[2].transform.parent = transform;
            points[3].transform.parent = transform;

            // These are the corners of the unit square in local x-y. The parent transform turns
            // them into world space, so rotation and scale apply, and the temporary objects are
            // destroyed once their world x and z have been read.
            points[0].transform.localPosition = new Vector3(-0.5f, 0.5f, 0);
            points[1].transform.localPosition = new Vector3(0.5f, 0.5f, 0);
            points[2].transform.localPosition = new Vector3(0.5f, -0.5f, 0);
            points[3].transform.localPosition = new Vector3(-0.5f, -0.5f, 0);

            vecPoly = new Vector2[points.Length];
            for (int i = 0; i < vecPoly.Length; i++){
                vecPoly[i] = (Vector2)new Vector3(points[i].transform.position.x, points[i].transform.position.z);
                Destroy(points[i]);
                points[i] = null;
            }
    }

    // Update is called once per frame
    void Update()
    {


    }

    public bool Contains(Vector3 vec, bool bIsMob)
    {
        if (bIgnoreMob == true && bIsMob == true)
            return false;

        Vector2 vec2 = new Vector2(vec.x, vec.z);

        if (transform.rotation.eulerAngles.y != 0)
            return ContainsPoint(vec2);
        else
            return rect.Contains(vec2);
    }

    bool ContainsPoint(Vector2 vec)
    {
        int indexLast = vecPoly.Length - 1;
        bool bInside = false;

        // This is an even-odd ray cast: each edge that crosses the point's y flips bInside when
        // the point lies left of the crossing. For a square from -1 to 1 and the point (0, 0), the
        // right edge crosses at x 1 and flips, the left edge at x -1 does not, so the result is
        // inside.
        for (int i = 0; i < vecPoly.Length; i++)
        {
            if (((vecPoly[i].y > vec.y) != ((vecPoly[indexLast].y > vec.y)) &&
                (vec.x < (vecPoly[indexLast].x - vecPoly[i].x) * (vec.y - vecPoly[i].y) / (vecPoly[indexLast].y - vecPoly[i].y) + vecPoly[i].x)))
                bInside = !bInside;

            indexLast = i;
        }

        return bInside;
    }
}
