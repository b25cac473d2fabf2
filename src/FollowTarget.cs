/*
 * Copies a target's world position onto this object every frame; a null target leaves it in place.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    private GameObject mTarget;

    public void SetTarget(GameObject target)
    {
        mTarget = target;
    }

    void Update()
    {
        if(mTarget != null)
        {
            transform.position = mTarget.transform.position;
        }
    }
}
