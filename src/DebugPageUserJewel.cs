/*
 * Debug page type whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class DebugPageUserJewel : DebugPageBase
{
    private void Start()
    {

    }

    private void Update()
    {

    }
}
