/*
 * Holds one flag that marks whether an order has reserved this delivery point.
 */
using UnityEngine;

public class DeliveryPoint : MonoBehaviour
{

    bool inUse = false;

    public void SetInUse(bool _inUse)
    {
        inUse = _inUse;
    }

    public bool GetInUse()
    {
        return inUse;
    }



}
