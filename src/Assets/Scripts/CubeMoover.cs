/*
 * While a Player-tagged collider stays in the trigger, the parent rises at one unit per second and
 * random child Animators fire "Expand"; on exit the parent sinks back and the random triggers
 * stop. Each trigger event stops the running coroutines first, so only one ChangePos moves the
 * parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubeMoover : MonoBehaviour
{
    [SerializeField]
    LineRenderer line;
    [SerializeField]
    Animator mianAnim;
    Animator[] anims;
    Vector3 oldPos;
    Vector3 newPos;
    Transform selfTrans;
    IEnumerator randomSide;
    IEnumerator changePos;

    void Start()
    {
        anims = GetComponentsInChildren<Animator>();
        oldPos = transform.position;
        // The target height is two units above this object's own start position, while the loops
        // compare it against the parent's y.
        newPos = oldPos + Vector3.up * 2f;
        selfTrans = transform.parent;
    }

    IEnumerator RandomSide()
    {
        while (true)
        {
            // Integer Random.Range excludes the max, so waits are 1 to 5 whole seconds.
            yield return new WaitForSeconds(Random.Range(1, 6));
            anims[Random.Range(0, anims.Length)].SetTrigger("Expand");
        }
    }

    IEnumerator ChangePos(bool up)
    {
        line.enabled = up;
        mianAnim.enabled = true;
        if (up)
            while (selfTrans.position.y < newPos.y)
            {
                // Yielding before moving lets the last step overshoot the target by up to one
                // frame's movement.
                yield return null;
                selfTrans.position += Vector3.up * Time.deltaTime;
            }
        else
        {
            while (selfTrans.position.y > oldPos.y)
            {
                yield return null;
                selfTrans.position -= Vector3.up * Time.deltaTime;
            }
        }


        yield return null;
        // Cleared one frame after arriving, so later trigger events skip stopping a finished
        // coroutine.
        changePos = null;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            if (changePos != null)
            {
                StopCoroutine(changePos);
                changePos = null;
            }
            changePos = ChangePos(true);
            StartCoroutine(changePos);

            if (randomSide != null)
            {
                StopCoroutine(randomSide);
                randomSide = null;
            }
            randomSide = RandomSide();
            StartCoroutine(randomSide);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            if (changePos != null)
            {
                StopCoroutine(changePos);
                changePos = null;
            }
            changePos = ChangePos(false);
            StartCoroutine(changePos);

            if (randomSide != null)
            {
                StopCoroutine(randomSide);
                randomSide = null;
            }
        }
    }
}
