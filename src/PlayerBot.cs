/*
 * Drives a player by clicking. A Fire1 click raycasts from the mouse onto the ground and
 * "Atiravel" layers, and a NavMeshAgent then walks to the hit point, with the idle animation flag
 * following the agent's speed. It also makes the player invincible and, when no agent exists, adds
 * one sized from MovimentoJogador's speed.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerBot : MonoBehaviour
{

    private MovimentoJogador playerMov;
    private Animator playerAnim;
    private NavMeshAgent nav;
    private LayerMask maskGround;
    private Vector3 destination;
    private bool moving;

    void Awake()
    {
        maskGround = LayerMask.GetMask("Chao", "Atiravel");
        playerMov = GetComponent<MovimentoJogador>();
        playerAnim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        // AddNavMeshAgent reads playerMov, so this call must stay after the MovimentoJogador
        // lookup.
        if (nav == null) {
            AddNavMeshAgent();    
        }
        GetComponent<VidaJogador>().invencivel = true;
    }

    void Update() {

        // Controle SIMPLES
        if (Input.GetButtonDown("Fire1")) {
        	Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	        RaycastHit hitInfo;
	        if (Physics.Raycast(ray.origin, ray.direction, out hitInfo, 100f, maskGround))
	        {
	            destination = hitInfo.point;
	            moving = true;

	            Debug.Log(hitInfo.point);
	            Debug.Log("Area: "+ nav.areaMask);
	        }
        }




        // moving is only ever set to true, so after the first click the destination is re-sent
        // every frame.
        if (moving) {
        	nav.SetDestination(destination);
        }

        UpdateAnimations();
    }

    void AddNavMeshAgent() {
        nav = gameObject.AddComponent<NavMeshAgent>();
        nav.agentTypeID = 0;
        // Speed is copied once, so later PowerUp changes do not reach the agent. Acceleration is
        // ten times the speed, 60 for a speed of 6.
        nav.speed = playerMov.velocidade;
        nav.acceleration = playerMov.velocidade * 10f;
        nav.stoppingDistance = 1.5f;
        nav.autoBraking = false;
        nav.radius = 0.7f;
        nav.height = 3f;
        nav.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        // A mask of 1 lets the agent walk only on area 0.
        nav.areaMask = 1;
    }

    private void UpdateAnimations() {
        // 0.04 is 0.2 squared, so the idle flag is set at or below 0.2 units per second.
        playerAnim.SetBool("idle", nav.velocity.sqrMagnitude <= 0.04f);
    }

}
