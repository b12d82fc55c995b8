/*
 * Gives an enemy a ranged attack, driven by the master client while MovimentoRanged is enabled and
 * in its Atacando state. Every tempoAtaque seconds it broadcasts its position and rotation through
 * the IniciarAtaque RPC, or calls it directly offline. Each client stores them and sets the
 * animator trigger. Atacar plays the sound and spawns the projectile from that stored pose. Damage
 * is rebuilt from its inspector value plus the round bonus on enable.
 */
using Photon.Pun;
using UnityEngine;

[RequireComponent(typeof(MovimentoRanged))]
public class AtaqueRanged : MonoBehaviour
{
    [Tooltip("Projetil/Magia que possui a classe 'Projetil'")]
    public GameObject projetil;
    private MovimentoRanged mov;
    private Animator anim;

    /// <summary>
    /// The timer only advances in the attacking state. It keeps its value across other states, so a
    /// resumed attack can fire sooner.
    /// </summary>
    private float tempoDecorrido = 0f;
    public float tempoAtaque = 0.5f;

    public int dano = 30;

    private int danoBase;

    [Header("Audio")]
    public int clipIdAtaque = 35;

    private string sAtaqueTrigger = "Ataque";

    private PhotonView photonView;
    private Vector3 ataqueOrigem;
    private Quaternion ataqueRotacao;

    void Awake()
    {
        mov = GetComponent<MovimentoRanged>();
        anim = GetComponent<Animator>();
        danoBase = dano;
        photonView = GetComponent<PhotonView>();
    }

    void Update()
    {
        if (GameManager.jogoPausado || !PhotonNetwork.IsMasterClient)
            return;

        if (mov.movimentoHabilitado && mov.estado == MovimentoRanged.Estados.Atacando)
        {
            tempoDecorrido += Time.deltaTime;
            if (tempoDecorrido >= tempoAtaque)
            {
                tempoDecorrido = 0;
                if (PhotonNetwork.OfflineMode)
                    IniciarAtaque(transform.position, transform.rotation);
                else
                    photonView.RPC("IniciarAtaque", RpcTarget.All, transform.position, transform.rotation);
            }
        }
    }

    [PunRPC]
    private void IniciarAtaque(Vector3 ataqueOrigem, Quaternion ataqueRotacao)
    {
        this.ataqueOrigem = ataqueOrigem;
        this.ataqueRotacao = ataqueRotacao;
        anim.SetTrigger(sAtaqueTrigger);
    }

    void Atacar()
    {
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, transform.position, 1f, 1f, 0.1f, 1, 3);
        // The spawn point is the stored origin plus the prefab's own position, unrotated.
        GameObject obj = Instantiate(projetil, ataqueOrigem + projetil.transform.position, ataqueRotacao);
        // This enemy's transform is handed to the projectile along with the damage.
        obj.GetComponent<Projetil>().SetDano(dano, transform, -2);
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
            dano = danoBase + RoundManager.Instance.DanoInimigoAdicional;
    }
}
