/*
 * Launches weapons from this object's position. Shot stores the firing context in fields and
 * derives a damage multiplier from the ammo level and the bullet's type. It then switches on the
 * bullet index to one launcher. Most launchers instantiate a BulletPrefabs entry, play the muzzle
 * flash, and call Shot on the new projectile with a velocity and damage read from
 * SharedInfo.cache.GetBullet. The velocity comes from an angle in degrees and a power given as a
 * percent of the configured shot power. Multi-shot weapons loop, run as coroutines or repeat
 * through InvokeRepeating, and the repeated callbacks read angle, power and a counter from fields
 * that Shot must set first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
 
/// <summary>
/// A MonoBehaviour so it can use Instantiate, StartCoroutine and InvokeRepeating; every projectile
/// spawns at this object's transform.position with identity rotation.
/// </summary>
public class Shooter : MonoBehaviour {

	/// <summary>
	/// Prefab slots are read by position. For bullet index 0 the launcher uses slot 0, index 1 uses
	/// slot 2, index 2 uses slot 3, and indexes 3 and 4 both use slot 4, which Shoot47 and
	/// TestShoot also reuse. Index 45 reuses slots 22 and 23. Most other launchers use the slot
	/// with their own number, including 1000 for rage, so the list needs at least as many entries
	/// as the highest slot fired plus one.
	/// </summary>
	public List<GameObject> BulletPrefabs;
	/// <summary>
	/// Played by every launcher that spawns a projectile, sometimes once per shot and sometimes
	/// once per volley; the shield and healing entries never play it.
	/// </summary>
	public MuzzleFlashController muzzleFlash;
	/// <summary>
	/// Team, owner id and owning tank are overwritten by every Shot call and handed to each
	/// projectile, except the rage shell; _tank itself is touched only by the fuel, shield and
	/// teleport entries.
	/// </summary>
	int _team;
	string _playerId;
	TankController _tank;
	
	/// <summary>
	/// Holds the ammo level after clamping to at least 1; among the launchers only ShootRage reads
	/// it, to pick its rage damage row.
	/// </summary>
	int _ammoLevel;
	
	/// <summary>
	/// Reset to 1 on every Shot and replaced only when the level and bullet tables supply a value.
	/// ShootStream reads it from here because InvokeRepeating passes no arguments.
	/// </summary>
	float _damageMultiplyer;
	
	/// <summary>
	/// Kept in fields for the argument-less repeating callbacks ShootStream and TestShoot, and read
	/// by ShootNuke after its countdown and by Shoot5Bounce.
	/// </summary>
	float _power;
	float _angle;
	/// <summary>
	/// The int argument is stored as a float, so splits such as _tankDamage/3 divide in floating
	/// point before (int) truncates: 10/3 = 3.33 gives 3.
	/// </summary>
	float _tankDamage;

	/// <summary>
	/// Shot counter for the repeating callbacks. Every Shot call resets it to 0, so a new Shot
	/// while a stream is still repeating restarts that stream's count and changes the angle and
	/// power its remaining shots use.
	/// </summary>
	int _count;

	/// <summary>
	/// Entry point for firing. It stores the context, picks the multiplier, then dispatches on
	/// bulletIndex. Angle is in degrees with 0 along +x and 90 along +y, since launchers use (cos,
	/// sin). Power is a percent: 100 means the full configured shot power.
	/// </summary>
	public void Shot(short bulletIndex,float angle,float power, int team, int tankDamage,string playerId,TankController tank,int ammoLevel){
		// A level below 1 is raised to 1, e.g. 0 or -3 becomes 1; both the stored field and the
		// level lookup below use the clamped value.
		if(ammoLevel < 1)
			ammoLevel = 1;
		
		_ammoLevel = ammoLevel;
		
		_team = team;
		_power = power;
		_angle = angle;
		_count = 0;
		_tankDamage = tankDamage;
		_playerId = playerId;
		_tank = tank;
		// Starting multiplier. It stays 1 when either cache table is null, when no level row
		// matches, or when the bullet's type matches no case below.
		_damageMultiplyer = 1f;

		// The rage entry (1000) never scales by level; its damage comes from rageLevels inside
		// ShootRage instead.
		if(bulletIndex == 1000)
		{
			_damageMultiplyer = 1f;
		}else if(SharedInfo.cache.AllBulletsInfo != null && SharedInfo.cache.updateAmmoValues != null){
			// The bullet's row is found by bltID, once for type and once for subType; the level
			// row is then found by the clamped ammo level.
			var type = SharedInfo.cache.AllBulletsInfo.Where(x => x.bltID == bulletIndex).FirstOrDefault().type;
			var subType = SharedInfo.cache.AllBulletsInfo.Where(x => x.bltID == bulletIndex).FirstOrDefault().subType;
			var ammoLevelInfo = SharedInfo.cache.updateAmmoValues.Where(x => x.Level == ammoLevel).FirstOrDefault();
			
			if(ammoLevelInfo == null) {
				_damageMultiplyer = 1f;
			}else {
				// Light, Medium and Heavy read the level row's type1, type2 and type3 columns.
				// Special uses the column of its subType, and a Special whose subType is none of
				// the three keeps 1. Example: a Heavy bullet with a level row whose type3 is 1.4
				// gives a multiplier of 1.4.
				switch(type)
				{
					case BulletType.Ligh:
						_damageMultiplyer = ammoLevelInfo.type1;
					break;
					case BulletType.Medium:
						_damageMultiplyer = ammoLevelInfo.type2;
					break;
					case BulletType.Heavy:
						_damageMultiplyer = ammoLevelInfo.type3;
					break;
					case BulletType.Special:
					switch(subType)
					{
						case BulletType.Ligh:
							_damageMultiplyer = ammoLevelInfo.type1;
						break;
						case BulletType.Medium:
							_damageMultiplyer = ammoLevelInfo.type2;
						break;
						case BulletType.Heavy:
							_damageMultiplyer = ammoLevelInfo.type3;
						break;
					}
					break;
				}
			}
		}	


		// Indexes with no case (e.g. 46, 56, 62, 63) fall to default and fire exactly as index 5.
		// Cases 24, 45, 47 to 50 and 60 start their coroutines here, while 26 and 28 start theirs
		// inside their own methods. Cases 1 and 100 repeat through InvokeRepeating.
		switch(bulletIndex){
			case 100:
				// Calls TestShoot at once, then every 0.05 s until it cancels itself. The method
				// is found by its string name, so renaming it requires changing this string.
				InvokeRepeating("TestShoot",0,0.05f);
				break;
			case 0: 
				Shoot3Bounce (angle,power,_damageMultiplyer);
				break;
			case 1:
				// Calls ShootStream at once, then every 0.09 s; it cancels itself on the tenth
				// call, giving ten shots over about 0.81 s.
				InvokeRepeating("ShootStream",0,0.09f);
				break;
			case 2: 
				ShootDigger (angle,power,_damageMultiplyer);
				break;
			case 3: 
				Shoot3Shot (angle,power,_damageMultiplyer);
				break;
		    case 4: 
				Shoot5Shot (angle,power,_damageMultiplyer);
				break;
	 		case 5: 
				ShootFireShot (angle,power,_damageMultiplyer);
				break;
			case 6: 
				ShootGranade (angle,power,_damageMultiplyer);
				break;
			case 7: 
				ShootAirStrike (angle,power,_damageMultiplyer);
				break;
			case 8: 
				ShotFireworks (angle,power,_damageMultiplyer);
				break;
			case 9: 
				ShootSinkhole (angle,power,_damageMultiplyer);
				break;
					  
			case 10: 
				ShootAreaStrike (angle,power,_damageMultiplyer);
				break;
			case 11: 
				ShootDriller (angle,power,_damageMultiplyer);
				break;
			case 12: 
				ShootArrow (angle,power,_damageMultiplyer);
				break;
			case 13: 
				ShootBounceplode (angle,power,_damageMultiplyer);
				break;
			case 14: 
				ShootBreaker (angle,power,_damageMultiplyer);
				break;
			case 15: 
				ShootPalm (angle,power,_damageMultiplyer);
				break;
			case 16: 
				ShootRadyab (angle,power,_damageMultiplyer);
				break;
			case 17:
				ShootCactus (angle,power,_damageMultiplyer);
				break;
			case 18:
				ShootRainbow (angle,power,_damageMultiplyer);
				break;
			case 19:
				ShootBuilder (angle,power,_damageMultiplyer);
				break;
			case 20: 
				ShootHugeHole (angle,power,_damageMultiplyer);
				break;
					
					
			case 21: 
				ShootFlower (angle,power,_damageMultiplyer);
				break;
			case 22: 
				ShootRoller (angle,power,_damageMultiplyer);
				break;
			case 23: 
				ShootBackRoller (angle,power,_damageMultiplyer);
				break;
			case 24: 
				StartCoroutine(ShootShutgun (angle,power,_damageMultiplyer));
				break;
			case 25:
				ShootDirectSniper (angle,power,_damageMultiplyer);
				break;
			case 26:
				ShootColt (angle,power,_damageMultiplyer);
				break;

				
			case 27:
				ShootLaser (angle,power,_damageMultiplyer);
				break;
			case 28:
				ShootRifle (angle,power,_damageMultiplyer);
				break;
			case 29:
				ShootDeadWeight (angle,power,_damageMultiplyer);
				break;
			case 30: 
				ShotFireworks2 (angle,power,_damageMultiplyer);
				break;
			case 31:
				ShotDrone (angle,power,_damageMultiplyer);
				break;
			case 32:
				ShootMinigun (angle,power,_damageMultiplyer);
				break;
			case 33:
				ShootLockMoveTarget (angle,power,_damageMultiplyer);
				break;
			case 34:
				ShootPoison (angle,power,_damageMultiplyer);
				break;
			case 35:
				ShootFuel (angle,power,_damageMultiplyer);
				break;
			case 36:
				ShootAutoTarget (angle,power,_damageMultiplyer);
				break;
			case 37:
				ShootResetTarget (angle,power,_damageMultiplyer);
				break;
			case 38:
				ShootLockShot(angle,power,_damageMultiplyer);
				break;
			case 39:
				// The shield entry fires nothing and takes no angle, power or multiplier; it only
				// adds an item to the owning tank.
				ShootShield();
				break;
			case 40:
				ShootFar(angle,power,_damageMultiplyer);
				break;
			case 41:
				ShootNear(angle,power,_damageMultiplyer);
				break;
			case 42:
				ShootBigPunch(angle,power,_damageMultiplyer);
				break;
			case 43:
				ShootTeleport (angle,power,_damageMultiplyer);
				break;
			case 44:
				// The healing entries take only the multiplier and spawn no projectile.
				ShootHealthup (_damageMultiplyer);
				break;
			case 45:
				StartCoroutine(ShootDoubleRoller (angle,power,_damageMultiplyer));
				break;
			case 47:
				StartCoroutine(Shoot47 (angle,power,_damageMultiplyer));
				break;
			case 48:
				StartCoroutine(ShotPacMan (angle,power,_damageMultiplyer));
				break;
			case 49:
				StartCoroutine(ShootLaserMosalsal (angle,power,_damageMultiplyer));
				break;
			case 50:
				StartCoroutine(ShootNuke (angle,power,_damageMultiplyer));
				break;
			case 51:
				Shoot5Bounce (angle,power,_damageMultiplyer);
				break;
			case 52:
				ShotRock (angle,power,_damageMultiplyer);
				break;
			case 53:
				ShootLava (angle,power,_damageMultiplyer);
				break;
			case 54:
				ShootFireBall (angle,power,_damageMultiplyer);
				break;
			case 55:
				Shoot55 (angle,power,_damageMultiplyer);
				break;
			case 57:
				ShootHealthPlus (_damageMultiplyer);
				break;
			case 58:
				ShootTunel (angle,power,_damageMultiplyer);
				break;
			case 59:
				ShootSnake (angle,power,_damageMultiplyer);
				break;
			case 60:
				StartCoroutine(ShootNoWalStream (angle,power,_damageMultiplyer));
				break;
			case 61:
				ShootBoomerang (angle,power,_damageMultiplyer);
				break;
			case 64:
				ShootThunder (angle,power,_damageMultiplyer);
				break;
			case 1000:
				// Rage receives no multiplier; its damage is resolved inside ShootRage.
				ShootRage (angle,power);
				break;
			default:
				ShootFireShot(angle,power,_damageMultiplyer);
				break;
		}
	}
	
	/// <summary>
	/// Single bouncing shell from slot 0, using bullet 0's first damage entry.
	/// </summary>
	void Shoot3Bounce(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[0], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// Velocity is the unit vector of the angle, times the configured shot power, times
		// power/100. For angle 30 and power 80 that gives (0.866, 0.5) × 0.8 × BulletShotPower.
		// Damage is Damage[0] × multiplier plus the full tank damage, e.g. 20 × 1.5 + 7 = 37. Most
		// single-shot launchers below use this same formula with their own slot and bullet number.
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(0).Damage[0]*damageMultiplyer + _tankDamage,_playerId);
	}

	/// <summary>
	/// Repeated callback for index 1. It has no parameters, so angle, power and multiplier come
	/// from the fields Shot set.
	/// </summary>
	void ShootStream(){
		// The counter is incremented before use, so the first call sees 1 and reads Damage[0], and
		// the tenth reads Damage[9]. CancelInvoke runs on the tenth call but that call still
		// fires. It cancels every pending Invoke on this component, TestShoot included.
		_count ++;
		if(_count >= 10)
			CancelInvoke();
		GameObject obj = Instantiate (BulletPrefabs[2], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// The angle wobbles within ±5° over a ten-call period. Count 1 gives +2.94°, count 5 gives
		// 0°, count 8 gives sin(288°) × 5 ≈ −4.76°, and count 10 gives 0° again.
		float newAngle = _angle+Mathf.Sin(_count*36*Mathf.PI/180)*5;
		// Each of the ten pellets adds a tenth of the tank damage, truncated: 25 gives 2 per
		// pellet.
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(newAngle*Mathf.PI/180),
			Mathf.Sin(newAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(_power/100f),
			 _team,SharedInfo.cache.GetBullet(1).Damage[_count-1]*_damageMultiplyer + (int)(_tankDamage/10),_playerId);	
	}
            /// <summary>
            /// Builds a new array and leaves the cached Damage array untouched. Each entry is
            /// scaled then floored, e.g. [10, 15] × 1.5 gives [15, 22], and an empty input gives an
            /// empty result. Launchers that pass this array send the tank damage to the projectile
            /// separately as a truncated int.
            /// </summary>
            int[] IntArrayMul(int[] input,float mul)
            {
                int[] scaled = new int[input.Length];
                for (int i = 0; i < input.Length; i++)
	            {
		            scaled[i] = Mathf.FloorToInt (input[i] * mul);
	            }
                return scaled;
            }

	/// <summary>
	/// Slot 3 with bullet 2's data. The whole scaled Damage array goes through the array overload
	/// of Shot instead of a single summed value.
	/// </summary>
	void ShootDigger(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[3], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(2).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Three shells from slot 4 aimed at angle, angle+5 and angle−5 (the second step subtracts 10
	/// from angle+5). They read Damage[0..2], and each adds a third of the tank damage. The muzzle
	/// flash plays once, after all three.
	/// </summary>
	void Shoot3Shot(float angle, float power,float damageMultiplyer){
			GameObject obj11 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
			 
			
			obj11.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(3).Damage[0]*damageMultiplyer + (int)(_tankDamage/3),_playerId);
			GameObject obj = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
			 
			angle = angle + 5f;
			
			obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(3).Damage[1]*damageMultiplyer + (int)(_tankDamage/3),_playerId);
			// Stopping the extra shells' AudioSource leaves only the first shell's sound playing
			// for the volley.
			obj.GetComponent<AudioSource> ().Stop ();
			
			GameObject obj2 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
			 
			angle = angle - 10;
			
			obj2.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(3).Damage[2]*damageMultiplyer + (int)(_tankDamage/3),_playerId);
			obj2.GetComponent<AudioSource> ().Stop ();

		muzzleFlash.Play();
	}
	/// <summary>
	/// Five shells from slot 4 whose offsets accumulate: a, a−3.5, a−7, then +10.5 brings the
	/// fourth to a+3.5, and the fifth is a+7. They read Damage[0..4], each plus a fifth of the tank
	/// damage, e.g. 12 gives 2.
	/// </summary>
	void Shoot5Shot(float angle, float power,float damageMultiplyer){
		GameObject obj1 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
		 
		
		obj1.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(4).Damage[0]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		
		GameObject obj2 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
		 
		angle = angle - 3.5f;
		
		obj2.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(4).Damage[1]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
				obj2.GetComponent<AudioSource> ().Stop ();
		
		GameObject obj3 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
		 
		angle = angle - 3.5f;
		
		obj3.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(4).Damage[2]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
				obj3.GetComponent<AudioSource> ().Stop ();
		
		GameObject obj4 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
		 
		angle = angle + 10.5f;
		
		obj4.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(4).Damage[3]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
			obj4.GetComponent<AudioSource> ().Stop ();
		
		GameObject obj5 = Instantiate (BulletPrefabs [4], transform.position, Quaternion.Euler (0f, 0f, 0f));
		 
		angle = angle + 3.5f;
		
		obj5.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(4).Damage[4]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
			obj5.GetComponent<AudioSource> ().Stop ();
		muzzleFlash.Play();
	}
	/// <summary>
	/// Also the default target of the dispatch, so unlisted indexes use slot 5 and bullet 5's
	/// damage whatever their own data holds.
	/// </summary>
	void ShootFireShot(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[5], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(5).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootGranade(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[6], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(6).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Uses the array overload: the full scaled Damage array plus the tank damage as a truncated
	/// int, like the other IntArrayMul launchers.
	/// </summary>
	void ShootAirStrike(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[7], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(7).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShotFireworks(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[8], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(8).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootSinkhole(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[9], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(9).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootAreaStrike(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[10], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(10).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootDriller(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[11], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(11).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootArrow(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[12], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(12).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootBounceplode(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[13], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(13).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootBreaker(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[14], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(14).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootPalm(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[15], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(15).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Calls Shot on a bltRadyab component, so the slot 16 prefab must carry one, or GetComponent
	/// returns null and the call throws.
	/// </summary>
	void ShootRadyab(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[16], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<bltRadyab>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team, SharedInfo.cache.GetBullet(16).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootCactus(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[17], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(17).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Six shells from slot 18 with identical velocity, spawned at vertical offsets from this
	/// position. Each passes a color and reads Damage[0..5], plus a sixth of the tank damage. The
	/// sound plays only when an SFXManager instance exists.
	/// </summary>
	void ShootRainbow(float angle, float power,float damageMultiplyer){
		
		if( SFXManager.instance != null ) {
			SFXManager.instance.Play( "rainbow",SFXType.GamePlay );
		}
		muzzleFlash.Play();
		
		float h = 0;
		Color color = Color.yellow;

		h -= 10;
		GameObject obj1 = Instantiate (BulletPrefabs[18], transform.position + new Vector3(0,h,0), Quaternion.Euler(0f,0f,0f));
		// Each color must be assigned before the Shot call that receives it. In firing order they
		// are RGB (1,1,0), (1,0.35,0), red, green, blue and magenta.
		color = new Color(1,1,0);
		obj1.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(18).Damage[0]*damageMultiplyer + (int)(_tankDamage/6),false,color,_playerId);
		
		color = new Color(1,.35f,0);
		// h moves down in 20-unit steps, so the lower three spawn at −10, −30 and −50.
		h -= 20;
		GameObject obj2 = Instantiate (BulletPrefabs[18], transform.position + new Vector3(0,h,0), Quaternion.Euler(0f,0f,0f));

		obj2.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(18).Damage[1]*damageMultiplyer + (int)(_tankDamage/6),false,color,_playerId);
		
		h -= 20;
		GameObject obj3 = Instantiate (BulletPrefabs[18], transform.position + new Vector3(0,h,0), Quaternion.Euler(0f,0f,0f));
		color = Color.red;

		obj3.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(18).Damage[2]*damageMultiplyer + (int)(_tankDamage/6),false,color,_playerId);
		
		// h is set rather than stepped, so the upper three spawn at +10, +30 and +50.
		h = 10;
		GameObject obj4 = Instantiate (BulletPrefabs[18], transform.position + new Vector3(0,h,0), Quaternion.Euler(0f,0f,0f));
		color = Color.green;

		obj4.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(18).Damage[3]*damageMultiplyer + (int)(_tankDamage/6),false,color,_playerId);
		
		h += 20;
		GameObject obj5 = Instantiate (BulletPrefabs[18], transform.position + new Vector3(0,h,0), Quaternion.Euler(0f,0f,0f));
		color = Color.blue;

		obj5.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(18).Damage[4]*damageMultiplyer + (int)(_tankDamage/6),false,color,_playerId);
		
		h += 20;
		GameObject obj6 = Instantiate (BulletPrefabs[18], transform.position + new Vector3(0,h,0), Quaternion.Euler(0f,0f,0f));
		color = Color.magenta;

		obj6.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(18).Damage[5]*damageMultiplyer + (int)(_tankDamage/6),false,color,_playerId);
	}
	void ShootBuilder(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[19], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(19).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootHugeHole(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[20], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(20).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootFlower(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[21], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(21).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Slot 22 carries a bltRoller component, which this launcher and ShootDoubleRoller both
	/// require.
	/// </summary>
	void ShootRoller(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[22], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<bltRoller>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(22).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Slot 23 must carry a bltBackRoller component, shared with ShootDoubleRoller's second shot.
	/// </summary>
	void ShootBackRoller(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[23], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<bltBackRoller>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(23).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Sixteen pellets from slot 24 in a single frame. Pellet i aims at angle + randomAngles[i] × 3
	/// with power + randomPowers[i] × 2. For i = 1 that is +8.4° and +3.6 power; for i = 2 it is
	/// +3.9° and −4.4. The tables hold 17 entries, but the loop reads only the first 16.
	/// </summary>
	IEnumerator ShootShutgun (float angle, float power,float damageMultiplyer){

		SFXManager.instance.PlayInstance("shotgun_fire",SFXType.GamePlay);
		muzzleFlash.Play();
		float[] randomPowers = {1.5f,1.8f,-2.2f,.8f,-1.3f,-.5f,1.6f,0f,.3f,-1.1f,2.5f,-.7f,.4f,-2.5f,1.7f,-.1f,-2f};
		float[] randomAngles = {0f,2.8f,1.3f,.8f,3f,1.7f,.6f,2f,1.2f,.3f,2.6f,1.2f,.4f,.9f,2.1f,.5f,1.1f};
		for (int i = 0; i < 16; i++) {

			float dest_x = transform.position.x+Mathf.Cos(randomAngles[i]*Mathf.PI/180) + (i*5);
			float dest_y = transform.position.y+Mathf.Sin(randomAngles[i]*Mathf.PI/180) + (i*5);

			Vector2 dest = new Vector2 (dest_x,dest_y);
			GameObject obj = Instantiate (BulletPrefabs[24], transform.position, Quaternion.Euler(0f,0f,0f));

			// Pellet i reads Damage[i], so bullet 24 needs at least 16 entries; each adds a
			// sixteenth of the tank damage.
			obj.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos((angle+randomAngles[i]*3)*Mathf.PI/180),
				Mathf.Sin((angle+randomAngles[i]*3)*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*((power+randomPowers[i]*2)/100f),
				_team,SharedInfo.cache.GetBullet(24).Damage[i]*damageMultiplyer + (int)(_tankDamage/16),false,Color.white,_playerId);
		}
		
		// The reload sound plays 0.4 s after the volley, and the coroutine ends one frame later.
		yield return new WaitForSeconds (.4f);
		SFXManager.instance.PlayInstance("shotgunReload",SFXType.GamePlay);
		yield return null;
	}
	/// <summary>
	/// Speed is fixed at twice the configured shot power; the power argument plays no part here.
	/// </summary>
	void ShootDirectSniper(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[25], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*2,
			 _team,SharedInfo.cache.GetBullet(25).Damage[0] *damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootColt(float angle, float power,float damageMultiplyer){
		// Starts the three-shot coroutine and returns at once, so Shot returns before the second
		// and third shells exist.
		StartCoroutine(_ShootColtPart(angle,power,damageMultiplyer));
	}
	/// <summary>
	/// Three shells from slot 26 at fixed double speed. The first goes at angle, the second 0.3 s
	/// later at angle−1, and the third 0.15 s after that at angle+2 (−1 then +3). Each reads
	/// Damage[0..2] plus a third of the tank damage.
	/// </summary>
	IEnumerator _ShootColtPart(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[26], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*2,
			 _team,SharedInfo.cache.GetBullet(26).Damage[0] *damageMultiplyer + (int)(_tankDamage/3),_playerId);
		yield return new WaitForSeconds (.3f);
		GameObject obj2 = Instantiate (BulletPrefabs[26], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		angle = angle - 1;
		obj2.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*2,
			 _team,SharedInfo.cache.GetBullet(26).Damage[1] *damageMultiplyer + (int)(_tankDamage/3),_playerId);

		yield return new WaitForSeconds (.15f);
		
		angle = angle + 3;
		GameObject obj3 = Instantiate (BulletPrefabs[26], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj3.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*2,
			 _team,SharedInfo.cache.GetBullet(26).Damage[2] *damageMultiplyer + (int)(_tankDamage/3),_playerId);
		yield return null;
	}
	void ShootLaser(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[27], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// bltLaser2.Shot takes the angle itself rather than a velocity, so power plays no part.
		obj.GetComponent<bltLaser2>().Shot (angle,
			 _team,SharedInfo.cache.GetBullet(27).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootRifle(float angle, float power,float damageMultiplyer){
		StartCoroutine (_ShootRifle(angle,power,damageMultiplyer));
	}
	/// <summary>
	/// The index i runs −5 to 4, giving ten shots 0.05 s apart. The angle offset is i × 0.5, from
	/// −2.5° to +2°. cnt counts 0 to 9 to index Damage, and each shot adds a tenth of the tank
	/// damage.
	/// </summary>
	IEnumerator _ShootRifle(float angle, float power,float damageMultiplyer){
		int cnt = 0;
		for (int i = -5; i < 5; i++) {
			GameObject obj = Instantiate (BulletPrefabs [28], transform.position, Quaternion.Euler (0f, 0f, 0f));
			muzzleFlash.Play ();
			obj.GetComponent<Shellik> ().Shot (new Vector2 (
				    Mathf.Cos ((angle + (i * .5f)) * Mathf.PI / 180),
				    Mathf.Sin ((angle + (i * .5f)) * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get () * 2,
				     _team, SharedInfo.cache.GetBullet (28).Damage [cnt] * damageMultiplyer + (int)(_tankDamage/ 10),_playerId);
			cnt ++;
			yield return new WaitForSeconds (.05f);
		}
	}
	void ShootDeadWeight(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[29], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(29).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShotFireworks2(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[30], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(30).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShotDrone(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[31], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(31).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootMinigun(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[32], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(32).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootLockMoveTarget(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[33], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(33).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootPoison(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[34], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(34).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootFuel(float angle, float power,float damageMultiplyer){
		// The owning tank's oil is refilled to its maximum before the shell is launched.
		_tank.Oil = _tank.MaxOil;
		GameObject obj = Instantiate (BulletPrefabs[35], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(35).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootAutoTarget(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[36], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(36).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootResetTarget(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[37], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(37).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootLockShot(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[38], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(38).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootShield(){
		// The shield is applied through the tank's item list with both extra arguments 0.
		_tank.AddTankItem (LockType.Shield,0,0);
	}
	void ShootFar(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[40], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(40).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootNear(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[41], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(41).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootBigPunch(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[42], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(42).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootTeleport(float angle, float power,float damageMultiplyer){
		// Health is raised by Damage[0] plus the truncated tank damage, without the multiplier,
		// before the projectile launches; the projectile gets the scaled array.
		_tank.health += SharedInfo.cache.GetBullet(43).Damage[0] + (int)_tankDamage;
		GameObject obj = Instantiate (BulletPrefabs[43], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(43).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	
	/// <summary>
	/// Heals every tank in TerrainManager.tanks whose ID equals the owner id; if none matches,
	/// nothing happens. The heal is Damage[0] × multiplier + tank damage, e.g. 50 × 1.2 + 5 = 65,
	/// followed by the heal effect.
	/// </summary>
	void ShootHealthup(float damageMultiplyer){
		foreach (var item in TerrainManager.tanks) {
			if(item.ID == _playerId)
			{
				item.health += SharedInfo.cache.GetBullet(44).Damage[0]*damageMultiplyer + _tankDamage;
				item.ShowEffector(TankEffector.Healthup);
			}
		}
	}
	/// <summary>
	/// A roller from slot 22, then 0.5 s later a back roller from slot 23 with the same aim and
	/// power. Both use bullet 45's Damage[0] and Damage[1], each with half the tank damage.
	/// </summary>
	IEnumerator ShootDoubleRoller(float angle ,float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[22], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<bltRoller>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
				_team,SharedInfo.cache.GetBullet(45).Damage[0]*damageMultiplyer + (int)(_tankDamage/2),_playerId);
		yield return new WaitForSeconds (.5f);
		GameObject obj2 = Instantiate (BulletPrefabs[23], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj2.GetComponent<bltBackRoller>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
				_team,SharedInfo.cache.GetBullet(45).Damage[1]*damageMultiplyer + (int)(_tankDamage/2),_playerId);
	}
	/// <summary>
	/// Five shells from slot 4 that fan out with a fixed 3 step. They fire at (a, p), (a−3, p+3),
	/// (a+3, p−3), (a−6, p+6) and (a+6, p−6), so lower aims get more power and higher aims less.
	/// The gaps shrink through 0.2, 0.15, 0.1 and 0.05 s. Each adds a fifth of the tank damage.
	/// </summary>
	IEnumerator Shoot47(float angle ,float power,float damageMultiplyer){
		float angleMultiplyer = 3f;
		float tempAngle = angle;
		float tempPower = power;
		//1 origin
		GameObject obj = Instantiate (BulletPrefabs[4], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(47).Damage[0]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.2f);
		tempAngle = angle - (angleMultiplyer*1);
		tempPower = power + (angleMultiplyer*1);
		//2
		GameObject obj2 = Instantiate (BulletPrefabs[4], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj2.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(47).Damage[1]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.15f);
		tempAngle = angle + (angleMultiplyer*1);
		tempPower = power - (angleMultiplyer*1);
		//3
		GameObject obj3 = Instantiate (BulletPrefabs[4], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj3.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(47).Damage[3]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.1f);
		tempAngle = angle - (angleMultiplyer*2);
		tempPower = power + (angleMultiplyer*2);
		//4
		GameObject obj4 = Instantiate (BulletPrefabs[4], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj4.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(47).Damage[2]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.05f);
		tempAngle = angle + (angleMultiplyer*2);
		tempPower = power - (angleMultiplyer*2);
		//5
		GameObject obj5 = Instantiate (BulletPrefabs[4], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj5.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(47).Damage[4]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		
	}	
	IEnumerator ShootLaserMosalsal(float angle ,float power,float damageMultiplyer){
		// The caller's power is replaced by 100. The same fan pattern then runs with step 1: angle
		// offsets 0, −1, +1, −2, +2 with powers 100, 101, 99, 102, 98, each 0.05 s apart, from
		// slot 49.
		power = 100;
		float angleMultiplyer = 1f;
		float tempAngle = angle;
		float tempPower = power;
		//1
		GameObject obj = Instantiate (BulletPrefabs[49], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(49).Damage[0]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.05f);
		tempAngle = angle - (angleMultiplyer*1);
		tempPower = power + (angleMultiplyer*1);
		//2
		GameObject obj2 = Instantiate (BulletPrefabs[49], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj2.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(49).Damage[1]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.05f);
		tempAngle = angle + (angleMultiplyer*1);
		tempPower = power - (angleMultiplyer*1);
		//3
		GameObject obj3 = Instantiate (BulletPrefabs[49], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj3.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(49).Damage[3]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.05f);
		tempAngle = angle - (angleMultiplyer*2);
		tempPower = power + (angleMultiplyer*2);
		//4
		GameObject obj4 = Instantiate (BulletPrefabs[49], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj4.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(49).Damage[2]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		yield return new WaitForSeconds (.05f);
		tempAngle = angle + (angleMultiplyer*2);
		tempPower = power - (angleMultiplyer*2);
		//5
		GameObject obj5 = Instantiate (BulletPrefabs[49], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj5.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(tempAngle*Mathf.PI/180),
				Mathf.Sin(tempAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(tempPower/100f),
			 _team,SharedInfo.cache.GetBullet(49).Damage[4]*damageMultiplyer + (int)(_tankDamage/5),_playerId);
		
	}
	IEnumerator ShootNuke(float angle ,float power,float damageMultiplyer){
		// Shellik.BulletCount stays raised through the 2.7 s countdown of three alarms 0.9 s
		// apart. It is lowered only after the shell's Shot call.
		Shellik.BulletCount ++;
		SFXManager.instance.PlayInstance("NukeAlarm",SFXType.GamePlay);

		yield return new WaitForSeconds (.9f);

		SFXManager.instance.PlayInstance("NukeAlarm",SFXType.GamePlay);
		yield return new WaitForSeconds (.9f);

		SFXManager.instance.PlayInstance("NukeAlarm",SFXType.GamePlay);
		yield return new WaitForSeconds (.9f);

		GameObject obj = Instantiate (BulletPrefabs[50], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// Aim uses the angle argument, but speed reads the _power field after the countdown, as do
		// team, owner and tank damage. A Shot call during the wait changes these but not the aim.
		obj.GetComponent<Shellik>().Shot (new Vector2(
				Mathf.Cos(angle*Mathf.PI/180),
				Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(_power/100f),
			 _team,SharedInfo.cache.GetBullet(50).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
		Shellik.BulletCount --;
		yield return null;
	}
	/// <summary>
	/// Reads _power, which equals power here because Shot has just set it; the full float tank
	/// damage is added without truncation.
	/// </summary>
	void Shoot5Bounce(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[51], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(_power/100f),
			 _team,SharedInfo.cache.GetBullet(51).Damage[0]*damageMultiplyer + _tankDamage,_playerId);
	}
	/// <summary>
	/// Four projectiles from slot 48, 0.5 s apart, with the same aim and power. Each reads
	/// Damage[0..3] plus a quarter of the tank damage, and spriteType 0 to 3 is set on each right
	/// after its Shot call.
	/// </summary>
	IEnumerator ShotPacMan(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[48], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<bltPacMan>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(48).Damage[0]*damageMultiplyer + (int)(_tankDamage/4),_playerId);
		obj.GetComponent<bltPacMan> ().spriteType = 0;

		yield return new WaitForSeconds (.5f);

		GameObject obj2 = Instantiate (BulletPrefabs[48], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj2.GetComponent<bltPacMan> ().Shot (new Vector2 (
			                 Mathf.Cos (angle * Mathf.PI / 180),
			                 Mathf.Sin (angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get () * (power / 100f),
			                 _team,SharedInfo.cache.GetBullet (48).Damage [1] * damageMultiplyer + (int)(_tankDamage / 4),_playerId);
		obj2.GetComponent<bltPacMan> ().spriteType = 1;

		yield return new WaitForSeconds (.5f);

		GameObject obj3 = Instantiate (BulletPrefabs[48], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj3.GetComponent<bltPacMan> ().Shot (new Vector2 (
			                 Mathf.Cos (angle * Mathf.PI / 180),
			                 Mathf.Sin (angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get () * (power / 100f),
			                 _team,SharedInfo.cache.GetBullet (48).Damage [2] * damageMultiplyer + (int)(_tankDamage / 4),_playerId);
		obj3.GetComponent<bltPacMan> ().spriteType = 2;

		yield return new WaitForSeconds (.5f);

		GameObject obj4 = Instantiate (BulletPrefabs[48], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj4.GetComponent<bltPacMan> ().Shot (new Vector2(
			                 Mathf.Cos (angle * Mathf.PI / 180),
			                 Mathf.Sin (angle * Mathf.PI / 180)) * SharedInfo.settings.BulletShotPower.Get () * (power / 100f),
			                 _team,SharedInfo.cache.GetBullet (48).Damage [3] * damageMultiplyer + (int)(_tankDamage / 4),_playerId);
		obj4.GetComponent<bltPacMan> ().spriteType = 3;
	}
	void ShotRock(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[52], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(52).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootLava(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[53], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,IntArrayMul(SharedInfo.cache.GetBullet(53).Damage,damageMultiplyer),(int)_tankDamage,_playerId);
	}
	void ShootFireBall(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[54], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(54).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void Shoot55(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[55], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(55).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Same heal as ShootHealthup, with bullet 57's Damage[0]; every tank matching the owner id is
	/// healed, and none if no ID matches.
	/// </summary>
	void ShootHealthPlus(float damageMultiplyer){
		foreach (var item in TerrainManager.tanks) {
			if(item.ID == _playerId)
			{
				item.health += SharedInfo.cache.GetBullet(57).Damage[0]*damageMultiplyer + _tankDamage;
				item.ShowEffector(TankEffector.Healthup);
			}
		}

	}
	void ShootTunel(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[58], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(58).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootSnake(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[59], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(59).Damage[0]*damageMultiplyer + (int)_tankDamage,_playerId);
	}
	/// <summary>
	/// Six ghosts from slot 60, 0.1 s apart, all with the same velocity. Each passes count × 60 (0,
	/// 60, … 300) and a fixed second value (0, 25, −10, 3, 45, 50), plus Damage[count] and a sixth
	/// of the tank damage. The theme sound starts before the first ghost.
	/// </summary>
	IEnumerator ShootNoWalStream(float angle, float power,float damageMultiplyer){
		SFXManager.instance.PlayInstance("GhostTheme",SFXType.GamePlay);
		int count = 0;
		GameObject obj0 = Instantiate (BulletPrefabs[60], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj0.GetComponent<bltGhost>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,count * 60,0,SharedInfo.cache.GetBullet(60).Damage[count]*damageMultiplyer + (int)(_tankDamage/6),_playerId);
		yield return new WaitForSeconds (.1f);

		count ++;
		GameObject obj1 = Instantiate (BulletPrefabs[60], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj1.GetComponent<bltGhost>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,count * 60,25,SharedInfo.cache.GetBullet(60).Damage[count]*damageMultiplyer + (int)(_tankDamage/6),_playerId);
		yield return new WaitForSeconds (.1f);
		 
		count ++;
		GameObject obj2 = Instantiate (BulletPrefabs[60], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj2.GetComponent<bltGhost>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,count * 60,-10,SharedInfo.cache.GetBullet(60).Damage[count]*damageMultiplyer + (int)(_tankDamage/6),_playerId);
		yield return new WaitForSeconds (.1f);
		 
		count ++;
		GameObject obj3 = Instantiate (BulletPrefabs[60], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj3.GetComponent<bltGhost>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,count * 60,3,SharedInfo.cache.GetBullet(60).Damage[count]*damageMultiplyer + (int)(_tankDamage/6),_playerId);
		yield return new WaitForSeconds (.1f);
		 
		count ++;
		GameObject obj4 = Instantiate (BulletPrefabs[60], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj4.GetComponent<bltGhost>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,count * 60,45,SharedInfo.cache.GetBullet(60).Damage[count]*damageMultiplyer + (int)(_tankDamage/6),_playerId);
		yield return new WaitForSeconds (.1f);
		count ++;
		GameObject obj5 = Instantiate (BulletPrefabs[60], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		obj5.GetComponent<bltGhost>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,count * 60,50,SharedInfo.cache.GetBullet(60).Damage[count]*damageMultiplyer + (int)(_tankDamage/6),_playerId);
		yield return new WaitForSeconds (.1f);
		yield return null;
	}
	void ShootBoomerang(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[61], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// Needs a BltBoomerang component on the slot 61 prefab.
		obj.GetComponent<BltBoomerang>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(61).Damage[0] *damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootThunder(float angle, float power,float damageMultiplyer){
		GameObject obj = Instantiate (BulletPrefabs[64], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// Slot 64 with bullet 64's first damage entry, using the standard velocity formula.
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 _team,SharedInfo.cache.GetBullet(64).Damage[0] *damageMultiplyer + (int)_tankDamage,_playerId);
	}
	void ShootRage(float angle, float power){
		
		// Damage starts at 0. The lookup by the stored _ammoLevel throws when the list is null or
		// no row matches, and the empty catch then leaves 0, so the shell still fires.
		int rageDamage = 0;
		
		try {
			rageDamage = SharedInfo.cache.rageLevels.Where(x => x.Level == _ammoLevel).First().From;
		}
		catch {
			
		}
		
		// Slot 1000 is read, so BulletPrefabs needs at least 1001 entries.
		GameObject obj = Instantiate (BulletPrefabs[1000], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		// The rage shell gets team −1 and no owner id instead of the stored ones, and its damage
		// is the plain table value, with no multiplier or tank damage.
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(angle*Mathf.PI/180),
			Mathf.Sin(angle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(power/100f),
			 -1,rageDamage,"");
	}
	// END SHOOTS ALL
	void TestShoot(){
		// Repeated callback for index 100. It fires 30 shells from slot 4 with the same ±5° wobble
		// as ShootStream, always with bullet 0's Damage[0] and no multiplier or tank damage. Its
		// CancelInvoke also stops a running ShootStream.
		_count ++;
		if(_count >= 30)
			CancelInvoke();
		GameObject obj = Instantiate (BulletPrefabs[4], transform.position, Quaternion.Euler(0f,0f,0f));
		muzzleFlash.Play();
		float newAngle = _angle+Mathf.Sin(_count*36*Mathf.PI/180)*5;
		obj.GetComponent<Shellik>().Shot (new Vector2(
			Mathf.Cos(newAngle*Mathf.PI/180),
			Mathf.Sin(newAngle*Mathf.PI/180))*SharedInfo.settings.BulletShotPower.Get()*(_power/100f),
			 _team,SharedInfo.cache.GetBullet(0).Damage[0],_playerId);	
	}
}
