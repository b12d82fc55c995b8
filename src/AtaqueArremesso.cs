/*
 * On the master client, while MovimentoRanged is enabled and in its Atacando state, a timer fires
 * an attack every tempoAtaque seconds. Each attack sends position, rotation and an upward-forward
 * direction to all clients through the IniciarAtaque RPC, or calls it directly offline. Each
 * client stores those values and sets the "Ataque" animator trigger. Atacar then throws the bomb
 * from that stored pose. Damage is rebuilt from the inspector value plus the round's extra enemy
 * damage each time the component is enabled.
 */
using Photon.Pun;
using UnityEngine;

public class AtaqueArremesso : MonoBehaviour
{
    private MovimentoRanged mov;
    public GameObject bomba;
    private Animator anim;

    private float tempoDecorrido = 0f;
    public float tempoAtaque = 0.5f;

    public int dano = 30;
    public float forca = 640;
    public Vector3 offset = new Vector3(-0.5f, 0.4f, -1.4f);

    /// <summary>
    /// Holds the inspector damage, so OnEnable adds the round bonus to this value and never to an
    /// already raised one.
    /// </summary>
    private int danoBase;

    private PhotonView photonView;

    /// <summary>
    /// Written by IniciarAtaque on every client, so Atacar spawns from the master's pose. Until
    /// that RPC arrives they are zero.
    /// </summary>
    private Vector3 ataqueOrigem;
    private Quaternion ataqueRotacao;
    private Vector3 ataqueDiagonal;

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

                CalcularDiagonal();

                if (PhotonNetwork.OfflineMode)
                    IniciarAtaque(transform.position, transform.rotation, ataqueDiagonal);
                else
                    photonView.RPC("IniciarAtaque", RpcTarget.All, transform.position, transform.rotation, ataqueDiagonal);
            }
        }
    }

    [PunRPC]
    private void IniciarAtaque(Vector3 ataqueOrigem, Quaternion ataqueRotacao, Vector3 ataqueDiagonal)
    {
        this.ataqueOrigem = ataqueOrigem;
        this.ataqueRotacao = ataqueRotacao;
        this.ataqueDiagonal = ataqueDiagonal;

        anim.SetTrigger("Ataque");
    }

    void Atacar()
    {
        SoundManager.Instance.PlaySFXAt(46, transform.position, 1f, 1f, 0.1f, 1, 1);

        // The spawn point is the stored origin plus the prefab's own position plus offset. These
        // are summed in world space, so the offset does not turn with the enemy.
        GameObject bombaObj = Instantiate(bomba, ataqueOrigem + bomba.transform.position + offset, ataqueRotacao);
        bombaObj.GetComponent<Explosivo>().SetDano(dano, -2);
        // Because the direction is normalized, the push always has magnitude forca, whatever
        // length the diagonal has.
        bombaObj.GetComponent<Rigidbody>().AddForce(ataqueDiagonal.normalized * forca);
    }

    void CalcularDiagonal()
    {
        // Counting up twice tilts the throw upward. With an unrotated enemy, up (0,1,0) plus up
        // plus forward (0,0,1) gives (0,2,1), about 63 degrees above forward once normalized.
        ataqueDiagonal = transform.up + transform.up + transform.forward;
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
            dano = danoBase + RoundManager.Instance.DanoInimigoAdicional;
    }
}
