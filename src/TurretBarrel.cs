/*
 * Spawns a bullet at the barrel, taken from the pool or cloned from the prefab, and fires it along
 * the barrel's z rotation, then kicks the barrel back and eases it home over the owning turret's
 * shoot interval.
 */
using UnityEngine;

public class TurretBarrel : MonoBehaviour {

	public BulletType BulletType;
	[HideInInspector]
	public Turret Turret;

	private Transform _transform;

	public float Recoil = 0.5f;

	public bool UsePooling = true;

	void Awake() {
		_transform = GetComponent<Transform>();

	}

	public void Shoot() {
		Bullet bullet = UsePooling ? Singleton<PoolManager>.S.GetPooledInstance<Bullet>(BulletType.BulletPrefab) : BulletType.BulletPrefab.Clone();
		bullet.transform.position = _transform.position;
		bullet.Fire(this, transform.eulerAngles.z);

		if(Recoil > 0) {
			DoRecoil(); 
		}
	}

	private void DoRecoil() {
		Vector2 offset = -Vector2.up * Recoil;
		// Captured before the kick so the lerp returns to the rest position; Turret must be
		// assigned before this runs.
		Vector3 pos = _transform.localPosition;
		_transform.Translate(offset, Space.Self);

		//lerp back over the turret's shoot interval
		Dispatcher.LerpAction(f => {
			_transform.localPosition = Vector2.Lerp((Vector2)pos + offset, pos, f);
		}, Turret.ShootInterval);
	}
	
}
