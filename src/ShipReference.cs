/*
 * Base for components that resolve to a ship through GetShip.
 */
using UnityEngine;

public abstract class ShipReference : MonoBehaviour {

    public abstract ShipController GetShip();
}
