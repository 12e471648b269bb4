using UnityEngine;

/// <summary>
/// Event types carry only references and flags; subscribers match on the GameObjects passed in, so
/// publishers must pass the same objects listeners compare against.
/// </summary>
public class RoundBegun
{
	
	// Constructor
    public RoundBegun() {}

	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}
public class RoundEnded
{
	
	// Constructor
    public RoundEnded() {}

	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}
public class PlayerReady 
{
	public GameObject player;
	public bool ready;
	
    public PlayerReady(GameObject player, bool ready)
	{
		this.player = player;
		this.ready = ready;
	}
}

public class PlayersReady
{
	public PlayersReady() {}
}

public class OrderSpawned
{
	// Order being spawned
	public GameObject order;
	
	// Constructor
	public OrderSpawned(GameObject _order)
	{
		order = _order;
	}


	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}

/// <summary>
/// fromOrderSteal marks a collection that came from taking another player's order rather than
/// picking it up.
/// </summary>
public class OrderCollected
{
	// Order being collected
	public GameObject order;
	
	// Player doing the colelcting
	public GameObject player;

	// Constructor
	public bool fromOrderSteal;
	/// <summary>
	/// ToggleLight recolours the light on the order object with the collecting player's
	/// OrderCollector colour, so player needs that component.
	/// </summary>
	public OrderCollected(GameObject _order, GameObject _player, bool _fromOrderSteal)
	{
		order = _order;
		player = _player;
		fromOrderSteal = _fromOrderSteal;
	}

	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}

/// <summary>
/// ParticleManager spawns particleEffect at the order's delivery point, and CoinSpinBehavior reads
/// a PlayerInput on player; both must be set.
/// </summary>
public class OrderDelivered
{
	// Order being delivered
	public GameObject order;

	// Player doing the delievery
	public GameObject player;
	
	// Particle effect to play on delivery
	public GameObject particleEffect;
	
	// Addition orders earned
	public int additionalOrders;

	// Constructor
	public OrderDelivered(GameObject _order, GameObject _player, GameObject _particles, int _additionalOrders)
	{
		order = _order;
		player = _player;
		particleEffect = _particles;
		additionalOrders = _additionalOrders;
	}

	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}

public class OrderDropped
{
	// Order being dropped
	public GameObject order;
	
	// Constructor
	public OrderDropped(GameObject _order)
	{
		order = _order;
	}

	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}

public class SpawnStateChanged
{
	// Whether spawning is enabled
	public bool spawningEnabled;
	
	// Constructor
	public SpawnStateChanged(bool spawningEnabled)
	{
		this.spawningEnabled = spawningEnabled;
	}
}

/// <summary>
/// Shares its name with UnityEngine.Collision, so MonoBehaviours here must write the Unity type in
/// full, as BecomeGhost does.
/// </summary>
public class Collision
{
	// The player that caused the collision
	public GameObject player;
	public bool shouldSpinout;

	// Constructor
	public Collision(GameObject _player, bool _shouldSpinout)
	{
		player = _player;
		shouldSpinout = _shouldSpinout;
	}


	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}
public class Stunned
{
	//Constructor
    public Stunned() { }

}

public class DashBegin
{
	// Player that is dashing
	public GameObject player;

	// Constructor
	public DashBegin(GameObject _player)
	{
		player = _player;
	}


	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}

public class DashEnd
{
	// Player that dash ended on
	public GameObject player;

	// Constructor
	public DashEnd(GameObject _player)
	{
		player = _player;
	}


	//DEBUB - to string function for debugging
	public override string ToString()
	{
		return "";
	}
}

/// <summary>
/// CoinSpinBehavior needs a PlayerInput on playerAltered. The amount is not read there; the coin
/// shows ScoreTracker's total instead.
/// </summary>
public class AlterScore
{
	// Player subject to change in score
	public GameObject playerAltered;
	// Amount player score is increased
	public int amountAltered;

	// Constructor
	public AlterScore(GameObject _player, int _amountAltered)
	{
		playerAltered = _player;
		amountAltered = _amountAltered;
	}
}

public class TrailCollision
{
	// Player that hit the trail
	public GameObject player;
	
	// Trail begin followed
	public GameObject order;

	// Constructor
	public TrailCollision(GameObject _player, GameObject _order)
	{
		player = _player;
		order = _order;
	}
}

public class PauseEvent
{
	
	public bool paused;
	
	// Constructor
	public PauseEvent(bool _paused)
	{
		paused = _paused;
	}
}

public class SceneTransitionEvent
{
	public bool transitionBeginning;
	
	public bool isNewScene;
	
	// Constructor
	public SceneTransitionEvent(bool _transitionBeginning, bool _isNewScene)
	{
		transitionBeginning = _transitionBeginning;
		isNewScene = _isNewScene;
	}
}

public class DeliveryPointCollision
{
	// Car that collided with the delivery area
	public GameObject player;
	public DeliveryPoint deliveryPoint;
	
	//Constructor
	public DeliveryPointCollision(GameObject _player, DeliveryPoint _deliveryPoint)
	{
		player = _player;
		deliveryPoint = _deliveryPoint;
	}
}

public class OrderCollision
{
	// Car that collided with the order
	public GameObject order;
	public GameObject player;
	public bool fromOrderSteal;
	
	//Constructor
	public OrderCollision(GameObject _order, GameObject _player, bool _fromOrderSteal)
	{
		order = _order;
		player = _player;
		fromOrderSteal = _fromOrderSteal;
	}
}

/// <summary>
/// Names both roles; when bothDashing is true, which car fills which role is up to the publisher.
/// </summary>
public class PlayerCollision
{
	// Cars involved in the collision
	public GameObject dashingPlayer;
	public GameObject nonDashingPlayer;
	
	// How invulnerable the player is after the collision
	public float invulnerability;
	// Where the collision occured
	public Vector3 contactPoint;
	
	// The player's rotation after the collision
	public Quaternion rotation;
	
	// If both players collided while dashing
	public bool bothDashing;
	//Constructor
	public PlayerCollision(GameObject _dashingPlayer, GameObject _nonDashingPlayer, float _invuln, Vector3 _contactPoint, Quaternion _rotation, bool _bothDashing)
	{
		dashingPlayer = _dashingPlayer;
		nonDashingPlayer = _nonDashingPlayer;
		invulnerability = _invuln;
		contactPoint = _contactPoint;
		rotation = _rotation;
		bothDashing = _bothDashing;
	}
}

public class EnvironmentCollision
{
 	// Car that collided with the environment
	public GameObject player;
	//Constructor
	public EnvironmentCollision(GameObject _player)
	{
		player = _player;
	}
}

public class TurnOnLights
{
    public TurnOnLights() {}
}

public class ToggleAudioEvent
{
	public ToggleAudioEvent() { }
}

public class PlayerSpawned
{
	public GameObject player;
	public PlayerSpawned(GameObject _player)
	{
		player = _player;
	}
}

public class Respawn
{
	public GameObject player;
	public Respawn(GameObject _player)
	{
		player = _player;
	}
}

public class SoundEvent
{
	public AudioClip clip;
	public float volume;

	public SoundEvent(AudioClip _clip, float _volume)
	{
		clip = _clip;
		volume = _volume;
	}
}

public class RatingUpdate
{
    public GameObject player;
    public float rating;

    public RatingUpdate(GameObject _player, float _rating)
    {
		player = _player;
		rating = _rating;
    }
}

#region Cosmetics

public class HatChanged
{
	public GameObject player;
	public int index;

	public HatChanged(GameObject player, int index)
	{
		this.player = player;
		this.index = index;
	}
}

public class SkinChanged
{
    public GameObject player;
    public int index;

    public SkinChanged(GameObject player, int index)
    {
	    this.player = player;
	    this.index = index;
    }
}

public class TrailChanged
{
    public GameObject player;
    public int index;

    public TrailChanged(GameObject player, int index)
    {
	    this.player = player;
	    this.index = index;
    }
}

public class AbilityChanged
{
    public GameObject player;
    public int index;

    public AbilityChanged(GameObject player, int index)
    {
	    this.player = player;
	    this.index = index;
    }
}

#endregion

public class RandomLevelSelect
{
	public RandomLevelSelect() {}
}

public class AllPlayersReady
{
	public AllPlayersReady() {}
}

/// <summary>
/// stealer takes the order from stealee.
/// </summary>
public class OrderStolen 
{
	public GameObject stealer;
	public GameObject stealee;
	
	public OrderStolen(GameObject _stealer, GameObject _stealee)
	{
		stealer = _stealer;
		stealee = _stealee;
	}
}

/// <summary>
/// The type name is spelled this way; subscribers must use the same spelling.
/// </summary>
public class PedestrainHit
{
	public GameObject player;

	public PedestrainHit(GameObject _player)
	{
		player = _player;
	}
}

public class DuckHit
{
	public GameObject player;

	public DuckHit(GameObject _player)
	{
		player = _player;
	}
}

public class PlayerArrivedAtDrive 
{
	public GameObject player;

	public PlayerArrivedAtDrive(GameObject _player)
	{
		player = _player;
	}
}

public class PlayersAlreadyJoined 
{
	public PlayersAlreadyJoined() {}
}
