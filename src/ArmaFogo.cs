/*
 * Base for firearms. The owner's Update advances the cooldown, runs auto-aim and tries to attack
 * every frame the mobile button is held, so the weapon fires automatically at the tempoAtaque
 * rate. IniciarAtaque fires the "atirar" trigger and calls Atacar, which subclasses override.
 * IniciarEfeitos sends shot results to every client. MostrarEfeitos then plays sounds and takes
 * tracer, muzzle and impact effects from EZObjectPools pools built from the assigned prefabs.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Serialization;
using UnityStandardAssets.CrossPlatformInput;

public class ArmaFogo : Arma
{
    [Header("Arma Fogo")] public float alcance = 100f;
    public float clipVolume = 1f;
    public GameObject hitParticle;
    public GameObject tracerParticle;
    public GameObject muzzleParticle;
    public GameObject capsulaObject;
    public Transform muzzlePoint;

    [Header("Screen Shake")] public ScreenShake tiroScreenShake;
    [Header("Audio")] public int clipIdAtaque = 0;
    public int clipIdHit;

    /// <summary>
    /// Set once the pools exist; MostrarEfeitos retries InitPools if PlayerManager was missing when
    /// Awake ran.
    /// </summary>
    protected bool poolsInitiated;
    protected EZObjectPools.EZObjectPool impactEffectPool;
    protected EZObjectPools.EZObjectPool tracerEffectPool;
    protected EZObjectPools.EZObjectPool muzzleEffectPool;
    protected EZObjectPools.EZObjectPool capsulaPool;
    protected int mascaraAtiravel;
    protected string sAxisFire1;
    protected string sFire1 = "Fire1";
    
    protected override void Awake()
    {
        base.Awake();

        mascaraAtiravel = LayerMask.GetMask("Atiravel");
        
        InitPools();
    }

    public override void Init()
    {
        base.Init();
        
        if (photonView.IsMine)
        {
            sAxisFire1 = identificador.IdJogadorRef + "_Fire1";
        }
    }

    protected virtual bool InitPools()
    {
        // Without PlayerManager no pool is created and poolsInitiated stays false.
        if (PlayerManager.Instance == null)
        {
            return false;
        }

        if (hitParticle != null)
        {
            impactEffectPool = EZObjectPools.EZObjectPool.CreateObjectPool(hitParticle, hitParticle.name, 20,
                true, true, true);
        }

        if (tracerParticle != null)
        {
            tracerEffectPool = EZObjectPools.EZObjectPool.CreateObjectPool(tracerParticle, tracerParticle.name, 20,
                true, true, true);
        }

        if (muzzleParticle != null)
        {
            muzzleEffectPool = EZObjectPools.EZObjectPool.CreateObjectPool(muzzleParticle, muzzleParticle.name, 20,
                true, true, true);
        }

        // The casing pool is created only for an object named exactly "Flecha", and otherwise
        // stays null.
        if (capsulaObject != null && capsulaObject.name.Equals("Flecha"))
        {
            capsulaPool = EZObjectPools.EZObjectPool.CreateObjectPool(capsulaObject, capsulaObject.name, 20, false,
                true, true);
        }

        poolsInitiated = true;
        return true;
    }

    void Update()
    {
        if (GameManager.jogoPausado || !photonView.IsMine || !initiated)
        {
            return;
        }

        timer += Time.deltaTime;

        Mirar();

        // GetButton is true on every frame of the hold, so TentarAtacar fires again each time the
        // cooldown allows.
        if (CrossPlatformInputManager.GetButton(botaoMobile))
        {
            TentarAtacar();
        }
    }

    public override void Atacar()
    {
    }

    public override void IniciarAtaque()
    {
        anim.SetTrigger("atirar");
        Atacar();
    }

    public override void FinalizarAtaque()
    {
    }

    public override void Especial()
    {
    }

    /// <summary>
    /// tipoAcerto 0 shows only the tracer and muzzle flash; any other value adds the impact effect
    /// and hit sound. tracerDistance sets the tracer's length.
    /// </summary>
    protected void IniciarEfeitos(int tipoAcerto, Vector3 ataqueDirection, Vector3 hitPoint, Vector3 hitNormal,
        float tracerDistance)
    {
        if (PhotonNetwork.OfflineMode)
        {
            MostrarEfeitos(tipoAcerto, ataqueDirection, hitPoint, hitNormal, tracerDistance);
        }
        else
        {
            // RpcTarget.All includes the owner, so the shooter sees effects through the same
            // method.
            photonView.RPC(nameof(MostrarEfeitos), RpcTarget.All, tipoAcerto, ataqueDirection, hitPoint,
                hitNormal, tracerDistance);
        }
    }

    [PunRPC]
    protected virtual void MostrarEfeitos(int tipoAcerto, Vector3 ataqueDirection, Vector3 hitPoint, Vector3 hitNormal,
        float tracerDistance)
    {
        if (!poolsInitiated && !InitPools())
        {
            return;
        }

        // The owner already fired the trigger in IniciarAtaque; remote copies replay it here.
        if (!photonView.IsMine)
        {
            anim.SetTrigger("atirar");
        }

        SoundManager.Instance.PlaySFXAt(clipIdAtaque, muzzlePoint.position, clipVolume, 1f, 0.1f, 1f, 1.5f);

        tracerEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection),
            out var tracerEffect);
        muzzleEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection));

        // The tracer is set up only when the pool handed out an object.
        if (tracerEffect != null)
        {
            tracerEffect.GetComponent<EffectTracer>().DoEffect(tracerDistance);
        }

        if (tipoAcerto == 0)
        {
            return;
        }

        impactEffectPool.TryGetNextObject(hitPoint, Quaternion.LookRotation(hitNormal));
        SoundManager.Instance.PlaySFXAt(clipIdHit, hitPoint, clipVolume, 1f, 0.1f, 1f, 2f);
    }
}
