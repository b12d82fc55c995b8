/*
 * Purchasable barrier that opens a map region. Awake doubles the price and gathers the region's
 * spawn points and positioning markers from child transforms. Start hides the objects that should
 * appear only after opening. Buying runs LiberarPassagem locally when offline or on every client
 * through an RPC. That method picks the main or alternative region, reveals that region's objects,
 * moves or animates the barrier away, shakes the screen and hands the spawn points and
 * positionings to InimigoManager.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.AI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class Bloqueio : ItemPartida
{
    [Header("Spawn")]
    [Tooltip("Parent dos pontos de spawn da regiao")]
    public Transform regiao;
    private Transform[] pontosSpawnRegiao;
    public bool checarAlternativo;
    [Tooltip("Caso esteja ativado, liberar regiao alternativa")]
    public GameObject bloqueioAlternativo;
    [Tooltip("Parent dos pontos de spawn da regiao alternativa")]
    public Transform regiaoAlternativa;
    private Transform[] pontosSpawnAlternativo;

    Animator anim;

    [Header("Animacao")]
    public bool bloqueioAnimado;

    [Header("Posicionamentos")]
    public Transform parentPosicionamentos;
    private Posicionamento[] posicionamentos;

    [Header("Habilitar ao desbloquear")]
    public GameObject[] toggleAoDesbloquear;
    public GameObject[] toggleAoDesbloquearAlt;

    [Header("Screen Shake")]
    public ScreenShake bloqueioScreenShake;

    protected override void Awake()
    {
        //Dobra o preco dos bloqueios
        preco *= 2;

        base.Awake();   
        if (regiao != null)
        {
            // The first child of regiao is left out and children 1 to n-1 become spawn points, so
            // 5 children give 4 points.
            pontosSpawnRegiao = new Transform[regiao.childCount - 1];
            for (int i = 0; i < pontosSpawnRegiao.Length; i++)
            {
                pontosSpawnRegiao[i] = regiao.GetChild(i + 1);
            }
        }

        if (regiaoAlternativa != null)
        {
            pontosSpawnAlternativo = new Transform[regiaoAlternativa.childCount - 1];
            for (int i = 0; i < pontosSpawnAlternativo.Length; i++)
            {
                pontosSpawnAlternativo[i] = regiaoAlternativa.GetChild(i + 1);
            }
        }

        if (bloqueioAnimado)
        {
            anim = GetComponent<Animator>();
        }

        //Posicionamentos
        if(parentPosicionamentos != null)
        {
            // Every child of parentPosicionamentos is expected to carry a Posicionamento. A child
            // without one leaves a null entry.
            posicionamentos = new Posicionamento[parentPosicionamentos.childCount];
            for (int i = 0; i < posicionamentos.Length; i++)
            {
                posicionamentos[i] = parentPosicionamentos.GetChild(i).GetComponent<Posicionamento>();
            }
        }
    }

    protected override void Start()
    {
        // Keeps the displayed name in step with language changes. OnDestroy removes the same
        // handler.
        Idioma.OnIdiomaAlterado += AtualizarNome;

        // Objects belonging to the opened region start hidden, so they appear only through
        // HabilitarGameObjects.
        if(toggleAoDesbloquear != null)
        {
            foreach (GameObject objeto in toggleAoDesbloquear)
            {
                objeto.SetActive(false);
            }
        }

        if (toggleAoDesbloquearAlt != null)
        {
            foreach (GameObject objeto in toggleAoDesbloquearAlt)
            {
                objeto.SetActive(false);
            }
        }
    }

    public override void Comprar()
    {
        if (PhotonNetwork.OfflineMode)
        {
            LiberarPassagem(); // Chama o comando localmente
        }
        else
        {
            // RpcTarget.All also runs the method on the sender, so every client opens the barrier
            // the same way.
            GetComponent<PhotonView>().RPC("LiberarPassagem", RpcTarget.All);
        }
    }

    [PunRPC]
    void LiberarPassagem()
    {
        //Checa qual regiao deve ser liberada
        Transform[] pontosDeSpawnAtivos;
        // The alternative region is chosen only while the alternative barrier is still active with
        // its NavMeshObstacle enabled. Otherwise this barrier opens its own region and reveals
        // toggleAoDesbloquear.
        if (checarAlternativo && bloqueioAlternativo.activeInHierarchy && bloqueioAlternativo.GetComponent<NavMeshObstacle>().enabled)
        {
            pontosDeSpawnAtivos = pontosSpawnAlternativo;
            HabilitarGameObjects(true);
        }
        else
        {
            pontosDeSpawnAtivos = pontosSpawnRegiao;
            HabilitarGameObjects(false);
        }

        if(!bloqueioAnimado)
        {
            // Without an animation, the barrier is dropped far below the map at once and
            // deactivated 3 seconds later by Desativar, which is invoked by name.
            transform.position = new Vector3(0, -50, 0);
            Invoke("Desativar", 3);
        }
        else // Chama a animacao
        {
            anim.SetTrigger("Liberar");
        }

        //Screen shake
        bloqueioScreenShake.ShakeOnce();

        //Libera os pontos de spawn desta regiao
        InimigoManager.Instance.AddSpawns(pontosDeSpawnAtivos);

        if (posicionamentos != null)
        {
            InimigoManager.Instance.AddPosicionamentos(posicionamentos);
        }

        Analytics.CustomEvent("BloqueioLiberado", new Dictionary<string, object> {
            { "nome", gameObject.name  },
            { "round", RoundManager.Instance.roundAtual },
            { "mapa", GameManager.Instance.nomeMapa }
        });
    }

    private void Desativar()
    {
        gameObject.SetActive(false);
    }

    private void HabilitarGameObjects(bool regiaoAlt)
    {
        // regiaoAlt picks which list to use. Null entries are skipped and objects already active
        // are left alone.
        GameObject[] toggles = toggleAoDesbloquear;
        if (regiaoAlt)
            toggles = toggleAoDesbloquearAlt;

        if (toggles != null)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i] != null)
                {
                    if (!toggles[i].activeSelf)
                        toggles[i].SetActive(true);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        Idioma.OnIdiomaAlterado -= AtualizarNome;
    }
}
