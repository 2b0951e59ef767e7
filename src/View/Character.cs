/*
 * Renders one Model.Character. Init sets colour, nickname and player-only objects. Start reports
 * body height offsets, caches the IK and weapon scripts, and hands the model to the hit zones.
 * Model-change messages apply position, facing, weapon pose and animation at once and again 0.1 s
 * later. They also start a hurt flash or invulnerability pulse when damage or a sector change is
 * recent. Shooting and weapon-origin messages act only when they concern this view's character.
 */
using System.Collections;
using System.Collections.Generic;
using Controller;
using MessageSystem;
using Model;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Weapon = View.Avatar.Weapon;

namespace View {
	public class Character : MessagingBehaviour {
		
		/// <summary>
		/// Every handler filters messages by reference against this model; Start and Init read it,
		/// so it must be set before they run.
		/// </summary>
		public Model.Character character;
			
		public bool isPlayer;
		/// <summary>
		/// Set to false on destroy.
		/// </summary>
		public bool isAlive = true;
		/// <summary>
		/// True when the last ApplyChanges moved the transform; drives the Moving animator flag.
		/// </summary>
		public bool isMoving;

		public Vector2 direction;
		
		public Animator Animator;
		public SpriteRenderer[] spritesToColorize;
		/// <summary>
		/// Base tint that the hurt and invulnerability effects always return to.
		/// </summary>
		public Color color;
		public Color HurtColor;
		public Color InvulnerableColor;
		public bool Colorclear;

		/// <summary>
		/// Handle of the pending delayed Sync; null when none is waiting.
		/// </summary>
		public Coroutine syncTimeout;

		public Transform Stickman;
		public Transform weaponOrigin;
		public Transform top;
		public Transform headStart;

		public GameObject healEffect;
		public GameObject reloadEffect;
		
		public Text Nick;

		public float initialXScale;

		public List<GameObject> OnlyPlayerObjects;
		
		void Start() {
			
			// Heights of top, head and weapon origin relative to this root are reported on each
			// view's Start.
			Controller.Game.SetCharacterInfo(
				top.position.y - transform.position.y,
				headStart.position.y - transform.position.y,
				weaponOrigin.position.y - transform.position.y
			);

			// Weapons are collected including inactive ones, so flipping reaches every pose; IK
			// solvers only from active objects.
			IKScripts = GetComponentsInChildren<SimpleCCD>();
			WeaponScripts = GetComponentsInChildren<Weapon>(true);
			
			var zones = GetComponentsInChildren<HitZone>();
			foreach (var hitZone in zones) {
				// Zones copy the reference here, so a character assigned after Start is not seen
				// by them.
				hitZone.Character = character;
			}
			
		}

		private void OnDestroy() {
			isAlive = false;
		}

		/// <summary>
		/// Does nothing without a model; OnlyPlayerObjects must be assigned because it is iterated
		/// unconditionally.
		/// </summary>
		public void Init() {
			if (character != null) {
				
				ChooseColor();
				Colorize(color);

				if (Nick != null) {
					if (character.isPlayer) {
						Nick.gameObject.SetActive(true);
						if (User.Instance != null) {
							Nick.text = User.Instance.Nickname;
						}
					} else {
						Nick.gameObject.SetActive(false);
					}
				}

				var bot = GetComponent<Bot>();
				if (bot) {
					bot.character = character;
				}
				
				OnlyPlayerObjects.ForEach(o => {o.SetActive(character.isPlayer);});
				
			}
		}

		private SimpleCCD[] IKScripts;
		private Weapon[]    WeaponScripts;

		public void ChooseColor() {
			if (character.isPlayer) {
				color = Color.black;
				return;
			}

			// Each channel lies between 0.3 and 1.0, so bots never get the black reserved for the
			// player.
			color = new Color(0.3f + Utils.RandomFloat() * 0.7f, 0.3f + Utils.RandomFloat() * 0.7f, 0.3f + Utils.RandomFloat() * 0.7f);
			
		}

		public void Colorize(Color color) {
			foreach (var spriteRenderer in spritesToColorize) {
				spriteRenderer.color = color;
			}
		}

		/// <summary>
		/// Guards so repeated model changes cannot run two copies of the same effect at once.
		/// </summary>
		bool isPlayingInvulnarability;
		bool isPlayingHurt;

		public IEnumerator PlayInvulnarability() {

			if (isPlayingInvulnarability) {
				yield break;
			}

			isPlayingInvulnarability = true;
			
			// Pulses every frame while invulnerable. The blend swings between 0 and 1 with a
			// period of about 1.26 s.
			while (character != null && character.isInvulnarable()) {

				var c = Color.Lerp(
					color, InvulnerableColor, 0.5f + Mathf.Sin(Time.time * 5) / 2 
				);

				Colorize(c);

				yield return null;

			}

			isPlayingInvulnarability = false;
			
			// The base colour is restored once the effect ends.
			Colorize(color);

		}

		public IEnumerator PlayHurt() {
			
			if (isPlayingHurt) {
				yield break;
			}

			isPlayingHurt = true;
			
			Colorize(HurtColor);
			
			while (character != null) {

				// For example, with damage at 10.0 and the time at 10.2, progress is 0.4, so the
				// tint is 40% of the way back to the base colour.
				var timeSinceDamage = Time.time - character.lastDamageTime;

				// The 0.5 s fade matches the recent-damage window checked in OnModelChange.
				var progress = timeSinceDamage / 0.5f;
				
				var c = Color.Lerp(HurtColor, color, progress);

				Colorize(c);
				
				if (progress >= 1) {
					break;
				}
				
				yield return null;
				
			}

			isPlayingHurt = false;
			
			Colorize(color);
			
		}

		public IEnumerator Sync() {
			yield return new WaitForSeconds(0.1f);
			// The handle is cleared first, so a later change sees no pending sync.
			syncTimeout = null;
			ApplyChanges();
		}

		[Subscribe]
		public void OnModelChange(Model.Character c) {
			
			// Every view receives every character message, so only its own model is handled.
			if (c != character) {
				return;
			}

			// Restarting the timer means a burst of changes yields one trailing apply 0.1 s after
			// the last change.
			if (syncTimeout != null) {
				StopCoroutine(syncTimeout);
			}
			
			isPlayer = c.isPlayer;
			
			ApplyChanges();
			syncTimeout = StartCoroutine(Sync());

			// Damage within the last 0.5 s starts the flash; PlayHurt's guard ignores repeats
			// while one is already running.
			if (Time.time - character.lastDamageTime < 0.5f) {
				StartCoroutine(PlayHurt());
			}

			// A sector change within 0.5 s starts the pulse, which then runs for as long as the
			// model stays invulnerable.
			if (Time.time - character.sectorChangeTime < 0.5f) {
				StartCoroutine(PlayInvulnarability());
			}
			
		}
		
		[Subscribe]
		public void Shoot(Model.Shooting shooting) {

			if (shooting.shooter == character) {
			
				// Takes the first active Weapon among the children.
				var weaponScript = GetComponentInChildren<Weapon>();

				if (weaponScript != null) {
					// Zero vectors mean a value is absent. When both are given, the direction is
					// applied after the point, so the direction sets the final aim.
					if (shooting.point.magnitude > 0) {
						weaponScript.SetPoint(shooting.point);
					}
					if (shooting.direction.magnitude > 0) {
						weaponScript.SetDirection(shooting.direction);
					}
					// The shot plays even when neither aim was given, keeping the current
					// rotation.
					weaponScript.Shoot();
				}
			}
		}

		[Subscribe]
		public void OnSyncWeaponOrigin(Controller.Game.SyncShooterWeaponOrigin e) {
			if (e.shooter == character) {
				// For the matching shooter, writes this view's weapon-origin world position into
				// the event.
				e.origin = weaponOrigin.position;
			}
		}
		
		public void SetShootDirection(Vector3 dir) {
			var weaponScript = GetComponentInChildren<Weapon>();
			if (weaponScript != null) {
				weaponScript.SetDirection(dir);
			}
		}


		private void ApplyChanges() {
			
			// The model position is local to its sector, so the sector is needed to place it in
			// the world.
			var pos = Location.modelPositionToWorld(character.position, character.sector);
			var dist = (pos - transform.position).magnitude;

			// Moves under 0.001 count as standing still, so the Moving animation stops.
			if (dist > 0.001f) {
				transform.position = pos;
				isMoving = true;
			}
			else {
				isMoving = false;
			}
			
			direction = character.direction;
			SetShootDirection(direction);

			var scale = Stickman.localScale;
			// Negative x mirrors the body; x = 0 counts as facing right. IK solvers and weapons
			// get the same flip, so aim angles stay consistent.
			scale.x = (character.direction.x < 0) ? -1 : 1;
			Stickman.localScale = scale;

			if (IKScripts != null) {
				foreach (var ikScript in IKScripts) {
					ikScript.isFlipped = character.direction.x < 0;
				}
			}

			if (WeaponScripts != null) {
				foreach (var weaponScript in WeaponScripts) {
					weaponScript.IsFlipped = character.direction.x < 0;
				}
			}

			var skin = GetComponentInChildren<Avatar.Stickman>();

			if (skin) {
				// Setting the weapon type and calling Setup activates the matching WeaponMapper
				// pose.
				skin.weaponedBy = character.WeaponType(true);
				skin.Setup();
			}
			
			SetAnimationVariables();
			
		}

		private void SetAnimationVariables() {
			
			if (Animator != null) {
				// The character is treated as dead once hp reaches 0 or below.
				Animator.SetBool("Dead",character.hp<=0);
				Animator.SetBool("Moving", isMoving);
			}

			if (healEffect != null) {
				healEffect.SetActive(character.isHealing);
			}

			if (reloadEffect != null) {
				reloadEffect.SetActive(character.isReloading);
			}
			
		}
	}
}
