// The player prefab (PlayerSpawnManager.m_playerPrefab), built in code as the editor held it (blank art):
// HermesController with its CharacterController, HermesPlayerAnimation with its Animation, the player's sounds
// (AudioPackages), the power-up effects it switches on and off, and the effect prefabs it instantiates.
using UnityEngine;
using B = Host.Build;

namespace Host
{
	public static class PlayerPrefab
	{
		// The player's box: 0.8 wide and deep, 1.2 tall, centred on the transform (stands 0.6 above the floor).
		public const float Radius = 0.4f;
		public const float Height = 1.2f;

		public static GameObject Build()
		{
			GameObject player = new GameObject("Player");
			player.tag = "Player";

			CharacterController controller = player.AddComponent<CharacterController>();
			controller.radius = Radius;
			controller.height = Height;
			controller.center = Vector3.zero;

			player.AddComponent<AudioSource>();		// PlayerController.PlaySoundEvent plays through it
			Animation animation = player.AddComponent<Animation>();
			animation.wrapMode = WrapMode.Loop;

			// the body (what the camera sees)
			GameObject body = B.Obj("Body", player);
			body.transform.localScale = new Vector3(2.0f * Radius, Height, 2.0f * Radius);
			body.AddComponent<MeshRenderer>();

			HermesController hermes = player.AddComponent<HermesController>();
			hermes.m_movement = new HermesController.Movement();
			hermes.m_jump = new HermesController.Jumping();
			hermes.m_jump.m_height = 2.0f;			// a tap jump's apex
			hermes.m_jump.m_extraHeight = 1.5f;		// a longer jump hold rises this much higher
			hermes.m_speedupThresholds = new HermesController.SpeedupThresholds[]
			{
				Threshold(1.0f, 8.0f),
				Threshold(2.0f, 9.0f),
			};
			hermes.m_timeForIntroZoomIn = 1.0f;
			hermes.m_zoomInOffset = new Vector3(0.0f, 2.0f, 0.0f);		// drops in from above at the start of a level

			GameObject sounds = B.Obj("Sounds", player);
			hermes.m_soundEffects = new HermesController.SoundEffects();
			hermes.m_soundEffects.m_introNoise = LevelParts.Sound("Intro", sounds);
			hermes.m_soundEffects.m_playerDeath = LevelParts.Sound("Death", sounds);
			hermes.m_soundEffects.m_playerJump = LevelParts.Sound("Jump", sounds);
			hermes.m_soundEffects.m_playerLand = LevelParts.Sound("Land", sounds);
			hermes.m_soundEffects.m_playerBounceOffWall = LevelParts.Sound("Bounce", sounds);
			hermes.m_soundEffects.m_playerTurnOnGravity = LevelParts.Sound("Gravity On", sounds);
			hermes.m_soundEffects.m_playerTurnOffGravity = LevelParts.Sound("Gravity Off", sounds);
			hermes.m_soundEffects.m_footstepSound = LevelParts.Sound("Footstep", sounds);

			// power-up effects: switched on and off (SetActiveRecursively) by the power-ups, off to start
			hermes.m_magnetEffect = Effect("Magnet Effect", player);
			hermes.m_invincibilityEffect = Effect("Invincibility Effect", player);
			hermes.m_scrapMultiplierEffect = Effect("Scrap Multiplier Effect", player);
			hermes.m_forceFieldBreakerEffect = Effect("Force Field Breaker Effect", player);

			// played where the player dies, and where he bounces off a wall in inertia (prefabs of their own)
			hermes.m_deathParticleEffect = ParticlePrefab("Death Effect", true);
			hermes.m_wallBounceParticleEffect = ParticlePrefab("Bounce Effect", true);
			GameObject field = B.Obj("Force Field", hermes.m_wallBounceParticleEffect);
			field.AddComponent<ForceFieldReflect>();
			field.AddComponent<MeshRenderer>();

			HermesPlayerAnimation playerAnimation = player.AddComponent<HermesPlayerAnimation>();
			playerAnimation.m_slidingEffect = ParticlePrefab("Slide Dust", false);
			playerAnimation.m_introEffect = ParticlePrefab("Intro Glow", false);
			playerAnimation.m_nershinEffect = TrailPrefab("Inertia Trail");

			// music that starts when the player turns gravity off (it asks Game for the player, so it lives on him)
			GameObject gravityMusic = B.Obj("Gravity Music", player);
			gravityMusic.AddComponent<AudioSource>().clip = B.Clip();
			gravityMusic.AddComponent<MusicControllerGravityBased>();

			return player;
		}

		static HermesController.SpeedupThresholds Threshold(float timeTillSpeedup, float newSpeed)
		{
			HermesController.SpeedupThresholds t = new HermesController.SpeedupThresholds();
			t.m_timeTillSpeedup = timeTillSpeedup;
			t.m_newSpeed = newSpeed;
			return t;
		}

		// A child effect (a particle emitter), off until its power-up turns it on.
		static GameObject Effect(string name, GameObject player)
		{
			GameObject effect = B.Obj(name, player);
			effect.AddComponent<ParticleEmitter>();
			effect.SetActiveRecursively(false);
			return effect;
		}

		// A particle effect prefab; a one-shot one removes itself once its particle children are gone.
		static GameObject ParticlePrefab(string name, bool oneShot)
		{
			GameObject root = new GameObject(name);
			if (oneShot)
				root.AddComponent<AutoDestructingParticleSystem>();
			GameObject particles = B.Obj("Particles", root);
			particles.AddComponent<ParticleEmitter>();
			particles.AddComponent<ParticleAnimator>();
			return root;
		}

		// The inertia tail: a trail renderer that HermesPlayerAnimation grows and shrinks.
		static GameObject TrailPrefab(string name)
		{
			GameObject root = new GameObject(name);
			TrailRenderer trail = B.Child<TrailRenderer>("Trail", root);
			trail.time = 0.5f;
			return root;
		}
	}
}
