/*
 * Places a character on generated terrain. Once the height curves exist, it builds a height curve
 * along x for the character's z row and sets its height. Once the level is done, it searches
 * outward in square rings for a spot whose first downward hit is on layer 9, and moves there.
 * After such a move, Update clamps the position to the level bounds and re-snaps the height, just
 * once when doOnce is set.
 */
using UnityEngine;
using System.Collections;

public class characterMovement : MonoBehaviour
{
    AnimationCurve DepthCurve;
    Transform movementTransform;

    public bool doOnce;

    [HideInInspector]
    public bool hasNewLocation;

    public bool doUnparent;
    public float characterHeight = 1.0f;

    void Start()
    {
        movementTransform = transform;
        
        if (doUnparent)
            movementTransform.parent = null;

        StartCoroutine(waitForlevel());    
    }

    IEnumerator waitForlevel()
    {
        // Only the curves are needed for the first height snap; the collision search waits for the
        // full level below.
        while (!generateTerrain.hasGeneratedCurves)
            yield return 0;

        newCurveWidth(generateTerrain.terrainScript.levelWidth, generateTerrain.terrainScript.levelDepth, movementTransform.position.z);

        movementTransform.position = new Vector3(movementTransform.position.x, DepthCurve.Evaluate(movementTransform.position.x) + characterHeight, movementTransform.position.z);
        
        while (!generateTerrain.hasGeneratedLevel)
            yield return 0;

        moveFromCollision();
    }

    bool doBlockRaycast(Vector2 pos)
    {
        RaycastHit hit;
        // Every layer except 8 and 11, so hits on those layers are ignored.
        LayerMask mask = ~((1 << 8) + (1 << 11));

        // Vertical line from y 10 down to y -10 at the offset cell; the spot is accepted only when
        // the first hit is on layer 9, and any other layer rejects it.
        if (Physics.Linecast(new Vector3(movementTransform.position.x + pos.x, 10, movementTransform.position.z + pos.y), new Vector3(movementTransform.position.x + pos.x, -10, movementTransform.position.z + pos.y), out hit, mask))
        {
            if (hit.collider.gameObject.layer == 9)
            {
                // Parks the object above the highest terrain point; Update then drops it onto the
                // curve height because hasNewLocation is now set.
                transform.position = new Vector3(movementTransform.position.x + pos.x, generateTerrain.terrainScript.maxLevelHeight + 1, movementTransform.position.z + pos.y);
                hasNewLocation = true;
                return true;
            }
        }

        return false;
    }

    public void moveFromCollision()
    {
        // Ring radius: ring 1 tests the border of the 3x3 square around the character, ring 2 the
        // border of the 5x5 square, and so on.
        float count = 1;

        //first, text raycast on array...
        if (doBlockRaycast(new Vector2(0, 0)))
            return;

        //layer 1
        while (!hasNewLocation)
        {
            Vector2 pos;

            //left
            for (int i = 0; i <= (int) (count * 2); i++)
            {
                // For count 1, the left column is (-1,-1), (-1,0), (-1,1), the top row (-1,1),
                // (0,1), the right column (1,-1) to (1,1) and the bottom row (-1,-1), (0,-1), so
                // two left corners are tested twice.
                pos = new Vector2(-count, i - count);

                if (doBlockRaycast(pos))
                    return;
            }

            //up
            for (int i = 0; i <= (int)(count * 2) - 1; i++)
            {
                pos = new Vector2(i - count, count);

                if (doBlockRaycast(pos))
                    return;
            }

            //right
            for (int i = 0; i <= (int)(count * 2); i++)
            {
                pos = new Vector2(count, i - count);

                if (doBlockRaycast(pos))
                    return;
            }

            //down
            for (int i = 0; i <= (int)(count * 2) - 1; i++)
            {
                pos = new Vector2(i - count, -count);

                if (doBlockRaycast(pos))
                    return;
            }

            count++;
        }
    }

    void newCurveWidth(float width, float depth, float pos)
    {
        DepthCurve = new AnimationCurve();

        for (int i = 0; i < width; i++)
        {
            // Each column i has its own curve across depth; z is scaled from 0..depth onto the
            // curve's key range, for example depth 64, 5 keys and z 32 give time 2.
            // animCurvesDepth needs an entry for every i below width.
            float lerper = generateTerrain.terrainScript.depthCurves.animCurvesDepth[i].Evaluate((generateTerrain.terrainScript.depthCurves.animCurvesDepth[i].length - 1) / depth * pos);
            // A key at x = i lets Evaluate(x) interpolate the height between neighbouring columns.
            DepthCurve.AddKey(new Keyframe(i, lerper));
        }
    }

    void Update()
    {
        if (!hasNewLocation)
            return;

        newCurveWidth(generateTerrain.terrainScript.levelWidth, generateTerrain.terrainScript.levelDepth, movementTransform.position.z);
        // x and z are clamped to 0..width-1 and 0..depth-1, and y is the curve height plus
        // characterHeight.
        movementTransform.position = new Vector3(Mathf.Clamp(movementTransform.position.x, 0, generateTerrain.terrainScript.levelWidth - 1), DepthCurve.Evaluate(movementTransform.position.x) + characterHeight, Mathf.Clamp(movementTransform.position.z, 0, generateTerrain.terrainScript.levelDepth - 1));

        // Disabling the component stops further snapping; hasNewLocation stays true.
        if (doOnce)
        {
            gameObject.GetComponent<characterMovement>().enabled = false;
        }
    }
}
