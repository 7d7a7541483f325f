/*
 * Static helpers that place points and roles on the ground or on the navigation mesh. The ground
 * is found by casting a ray straight down from a fixed height above the given x and z.
 * AdjustToMesh then snaps the hit point to the nearest NavMesh position within a radius.
 */
using UnityEngine.AI;
using UnityEngine;

public class MeshTools : MonoBehaviour 
{
    public readonly static Vector3 GRAVITY_VECTOR3 = new Vector3(0f, -20f, 0f);

    public static bool RaycastDown(Vector3 pos, out RaycastHit hit)
    {
        // The ray starts at y 1000 and reaches 5000 down, so it only finds surfaces between y 1000
        // and -4000, whatever the input height.
        pos.y = 1000f;
        return Physics.Raycast(pos, Vector3.down, out hit, 5000f);
    }

    public static bool RaycastDown(Vector3 pos, out RaycastHit hit, int layer)
    {
        pos.y = 1000f;
        return Physics.Raycast(pos, Vector3.down, out hit, 5000f, layer);
    }

    public static Vector3 FindPosNormal(Vector3 pos)
    {
        RaycastHit hitInfo;
        if (RaycastDown(pos, out hitInfo))
        {
            return hitInfo.normal;
        }
        return Vector3.up;
    }

    public static Vector3 AdjustToGroundBlind(Vector3 pos)
    {
        pos.y = 2000f;
        RaycastHit hitInfo;
        // The raycast result is ignored; with no hit, hitInfo stays default and the returned point
        // is Vector3.zero.
        Physics.Raycast(pos, Vector3.down, out hitInfo, 5000f);
        return hitInfo.point;
    }

    public static Vector3 AdjustToGround(Vector3 pos)
    {
        RaycastHit hitInfo;
        if (RaycastDown(pos, out hitInfo))
        {
            return hitInfo.point;
        }
        // Returns Vector3.zero when nothing is hit.
        return Vector3.zero;
    }

    /// <summary>
    /// Places the controller 5 units above the ground point, then moves it down by 20 so its
    /// collision settles it on the surface.
    /// </summary>
    public static void AdjustRoleToGround(Vector3 pos, CharacterController cc)
    {
        pos = AdjustToGround(pos);
        pos.y += 5f;
        cc.transform.position = pos;
        cc.Move(GRAVITY_VECTOR3);
    }

    public static Vector3 AdjustToMesh(Vector3 pos, int allowmask, int layer, int radius = 100)
    {
 
        RaycastHit hitinfo;
        if(RaycastDown(pos, out hitinfo, layer))
        {
            // Without a hit on the layer, the input point is kept as it is, height included.
            pos = hitinfo.point;
        }




        NavMeshHit info;
        // With the default radius of 100, a point up to 100 units from the mesh can snap to it;
        // allowmask limits which areas count.
        if (NavMesh.SamplePosition(pos, out info, radius, allowmask))
        {
            return info.position;
        }

        // On failure, the logged point is returned without snapping to the mesh.
        Debug.Log("****SamplePosition failed " + pos);
        return pos;
    }

    public static void AdjustToMesh(Vector3 pos, NavMeshAgent nav, int allowmask, int layer, int radius = 100)
    {
        pos = AdjustToMesh(pos, allowmask, layer, radius);
        nav.transform.position = pos;
    }
}
