/*
 * Raises the bottom spikes every frame after the first jump, until a death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BottomSpikesStuff : MonoBehaviour
{
    void Update()
    {
        if (BigOOF.canGetRekt == true && Controls.alreadyJumped == true)
        {
            StartCoroutine(MoveUp());
        }
    }

    IEnumerator MoveUp()
    {
        // Speed is 3 + peak/100 - 0.1 per spike level: peak 200 at level 2 gives 4.8 units a
        // second.
        transform.position += new Vector3(0, (3 + BigOOF.maxHeight/100 - Upgrades.spikeLevel * 0.1f) * Time.deltaTime, 0);
        yield return new WaitForSeconds(1);
    }
}
