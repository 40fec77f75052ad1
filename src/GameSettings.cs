/*
 * Holds per-game data in a ScriptableObject asset: names, ships and turret lists kept in arrays
 * that Init sizes alike, plus a LAZOR reference.
 */
using UnityEngine;

// This settings are created once per game start.
// It saves game relevant information.
[CreateAssetMenu]
public class GameSettings : ScriptableObject {
    public string[]         Names;
    public ShipController[] Ships;
    public TurretList[]     Turrets;

    public LAZOR            LAZOR;

    public void Init(int elementCount)
    {
        // Init replaces all three arrays, discarding earlier contents, and leaves every slot null
        // or default.
        Names = new string[elementCount];
        Ships = new ShipController[elementCount];
        Turrets = new TurretList[elementCount];
    }

    [System.Serializable]
    public struct TurretList
    {
        public Turret[] list;

        /// <summary>
        /// A default TurretList has a null list, so indexing it before an array is assigned throws.
        /// </summary>
        public Turret this[int i]
        {
            get { return list[i]; }
            set { list[i] = value; }
        }

        /// <summary>
        /// Both conversions wrap or unwrap the same array reference without copying, so a
        /// TurretList can stand in wherever a Turret[] is expected.
        /// </summary>
        public static implicit operator Turret[](TurretList l)
        {
            return l.list;
        }

        public static implicit operator TurretList(Turret[] l)
        {
            return new TurretList { list = l };
        }
    }
}
