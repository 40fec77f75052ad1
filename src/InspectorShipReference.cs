/*
 * Returns the ship assigned in the inspector as this reference's ship.
 */
using UnityEngine;

public class InspectorShipReference : ShipReference
{
    [SerializeField]
    private ShipController _ship;

    public override ShipController GetShip()
    {
        return _ship;
    }
}
