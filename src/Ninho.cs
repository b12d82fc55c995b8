/*
 * Runs a nest that spawns child enemies and drains its own health until it falls. Each frame while
 * no player is dead, two timers advance: one spawns a child every tempoSpawn seconds, but only on
 * the master client, through a local pool offline or a networked scene object online; the other
 * deals danoPorInteracao damage to the nest every half second. The slider follows the current
 * health, and the canvas hides once health reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using EZObjectPools;

public class Ninho : MonoBehaviour
{
    public GameObject inimigo;

    [Header("Visual")]
    public GameObject canvas;
    public Slider vidaSlider;
    private float timerSpawn;
    private float timerDano;
    private int danoPorInteracao;
    private VidaInimigo vida;
    private EZObjectPool poolInimigos;

    [Header("Ninho")]
    public float permanencia = 10f;    // em segundos, tempo em que o ninho permanece de pé
    public float tempoSpawn = 0.15f;

    private bool primeiroEnable = true;

    void Awake()
    {
        vida = GetComponent<VidaInimigo>();
    }

    private void Start()
    {
        if (!PhotonNetwork.OfflineMode)
        {
            return;
        }

        // The pool is built only offline, because the online path in Spawnar instantiates through
        // Photon and never touches poolInimigos.
        poolInimigos = EZObjectPool.CreateObjectPool(inimigo, inimigo.name, InimigoManager.Instance.MaxFilhotes, false, true, true);
    }

    private void Update()
    {
        if (GameManager.jogoPausado)
        {
            return;
        }

        // While a player is dead, both timers stop, so spawning and self-damage pause together.
        if (!GameManager.jogadorMorto)
        {
            timerDano += Time.deltaTime;
            timerSpawn += Time.deltaTime;

            if (timerSpawn >= tempoSpawn)
            {
                timerSpawn = 0;
                Spawnar();
            }

            if (timerDano >= 0.5f)
            {
                timerDano = 0f;
                vida.LevarDanoSemEfeito(danoPorInteracao, -2);
            }

            AtualizarCanvas();
        }
    }

    private void Spawnar()
    {
        // Esse spawn só ocorre em uma instância, na do Master Client, então para trocar para cliente, por exemplo, e fosse necessário resgatar uma info dele é preciso
        // do evento MasterChanged para poder mudar a instância que o código roda

        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        if (InimigoManager.Instance.PodeSpawnarFilhote())
        {
            if (PhotonNetwork.OfflineMode)
            {
                if (poolInimigos.TryGetNextObject(transform.position, transform.rotation))  
                {
                    SoundManager.Instance.PlaySFXAt(34, transform.position, 1f, 1f, 0.1f, 1f, 1.5f);
                }
            }
            else
            {
                object[] data = InimigoManager.Instance.GetInstantiateData();

                PhotonNetwork.InstantiateSceneObject(inimigo.name, transform.position, transform.rotation, 0, data);
            }
        }
    }

    private void AtualizarCanvas()
    {
        if (vida.vidaAtual > 0)
        {
            vidaSlider.value = vida.vidaAtual;
        }
        else
        {
            canvas.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
        {
            timerSpawn = 0f;
            timerDano = 0f;
            vidaSlider.maxValue = RoundManager.Instance.VidaInimigo * vida.vidaMaximaMult;  
            vidaSlider.value = vidaSlider.maxValue;
            // Damage lands twice per second, so permanencia * 2 hits drain the slider's maximum.
            // For example, a maximum of 200 and permanencia of 10 give 200 / 20 = 10 per hit,
            // which is 20 hits over 10 seconds. Rounding can make the real lifetime a little
            // shorter or longer.
            danoPorInteracao = Mathf.RoundToInt(vidaSlider.maxValue / (permanencia * 2));
            canvas.transform.LookAt(Camera.main.transform);
            canvas.SetActive(true);

            // The first enable happens when the nest is created, so it makes no sound.
            if (!primeiroEnable)
                SoundManager.Instance.PlaySFXAt(32, transform.position, 1f, 1f, 0.1f, 1f, 2f);
        }

        primeiroEnable = false;
    }
}
