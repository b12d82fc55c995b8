/*
 * Shows a speech bubble for an enemy on defeat, victory or revival. Each SetFala picks a random
 * key from its array. Null slots mean no line, and the bubble just disables and goes back to the
 * parent it had at Awake. Otherwise the key is localized through Idioma, the bubble faces the
 * camera, and it pops in with DOTween. After the pop, Invoke schedules DesabilitarDialogo, which
 * shrinks the bubble and then has Desabilitar reset state and reparent it. The parent overloads
 * attach it with an offset first. Online revival instead follows the enemy from Update until it
 * disappears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InimigoHUD : MonoBehaviour
{
    public GameObject balaoDialogo;
    public Text textoDialogo;
    public AnimationCurve curvaPopIn;

    public float duracaoDerrota = 0.6f;
    public float duracaoVitoria = 2;
    public float duracaoRevivido = 2;

    /// <summary>
    /// Only 3 of 12 slots hold keys, so a defeat line shows 1 time in 4. Victory is 3 in 8 and
    /// revival 5 in 10.
    /// </summary>
    private string[] falasDerrota = new string[] {
        "PIGEON_DEATH_01",
        "PIGEON_DEATH_02",
        "PIGEON_DEATH_03",
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
        null,
    };

    private string[] falasVitoria = new string[] {
        "PIGEON_WIN_01",
        "PIGEON_WIN_02",
        "PIGEON_WIN_03",
        null,
        null,
        null,
        null,
        null
    };

    private string[] falasRevivido = new string[] {
        "PIGEON_REVIVE_01",
        "PIGEON_REVIVE_02",
        "PIGEON_REVIVE_03",
        "PIGEON_REVIVE_04",
        "PIGEON_REVIVE_05",
        null,
        null,
        null,
        null,
        null
    };

    /// <summary>
    /// The bubble starts from zero scale for the pop-in.
    /// </summary>
    Vector3 scaleDesabilitado = Vector3.zero;
    bool atualizarRotacao;
    string falaAtual;
    bool mostrandoDialogo;
    private const string metodoDesabilitar = "DesabilitarDialogo";
    private Transform poolTransform;
    private bool atualizarPosicao;
    private Transform inimigo;
    private Vector3 offset;

    private void Awake()
    {
        // Whatever parent the bubble has at Awake is where it returns when hidden.
        poolTransform = transform.parent;
    }

    void Update()
    {
        if (GameManager.jogoPausado)
            return;

        if (atualizarRotacao)
        {
            // Only revival passes true, so only that bubble keeps turning to the camera each
            // frame.
            transform.LookAt(Camera.main.transform);
        }

        // Once the followed enemy is destroyed it compares equal to null, and the bubble is
        // interrupted.
        if (atualizarPosicao && inimigo != null)
        {
            transform.position = inimigo.position + offset;
        }
        else if (atualizarPosicao)
        {
            InterromperDialogo();
        }
    }

    public void SetFalaDerrota()
    {
        // The integer Random.Range excludes its maximum, so every slot can be picked.
        falaAtual = falasDerrota[Random.Range(0, falasDerrota.Length)];
        MostrarDialogo(false, duracaoDerrota);
    }

    public void SetFalaDerrota(Transform parent, Vector3 offset)
    {
        SetParent(parent, offset);
        SetFalaDerrota();
    }

    public void SetFalaVitoria()
    {
        falaAtual = falasVitoria[Random.Range(0, falasVitoria.Length)];
        MostrarDialogo(false, duracaoVitoria);
    }

    public void SetFalaVitoria(Transform parent, Vector3 offset)
    {
        SetParent(parent, offset);
        SetFalaVitoria();
    }

    public void SetFalaRevivido()
    {
        falaAtual = falasRevivido[Random.Range(0, falasRevivido.Length)];
        MostrarDialogo(true, duracaoRevivido);
    }

    public void SetFalaRevivido(Transform parent, Vector3 offset)
    {
        // Offline the bubble is parented to the enemy. Online it only copies the enemy's position
        // plus offset each frame.
        if (GameManager.Instance.OfflineMode)
            SetParent(parent, offset);
        else
        {
            inimigo = parent;
            this.offset = offset;
            atualizarPosicao = true;
        }

        SetFalaRevivido();
    }

    void MostrarDialogo(bool atualizarRotacao, float duracao)
    {
        // Also taken for the null slots in the line arrays; the bubble goes back to the pool.
        if (string.IsNullOrEmpty(falaAtual))    //caso nenhuma falaDerrota seja definida, desabilita
        {
            Desabilitar();
            return;
        }

        // The key is replaced by its translated text. The next SetFala overwrites it again.
        falaAtual = Idioma.Instance.GetText(falaAtual);
        textoDialogo.text = falaAtual;
        this.atualizarRotacao = atualizarRotacao;
        transform.LookAt(Camera.main.transform);
        mostrandoDialogo = true;

        balaoDialogo.transform.localScale = scaleDesabilitado;
        gameObject.SetActive(true);
        // Only a positive duration schedules the hide. With zero or less, the bubble stays until
        // interrupted.
        balaoDialogo.transform.DOScale(1, 0.3f).SetEase(curvaPopIn).OnComplete(() =>
        {
            if (duracao > 0)
                Invoke(metodoDesabilitar, duracao);
        });
    }

    private void SetParent(Transform parent, Vector3 offset)
    {
        if (parent != null)
            transform.SetParent(parent);
        // The offset is added to the local position after reparenting, and SetParent keeps the
        // world position.
        transform.localPosition += offset;
    }

    void DesabilitarDialogo()
    {
        // The bubble shrinks over 0.2 s before it is deactivated.
        balaoDialogo.transform.DOScale(0, 0.2f).OnComplete(() => Desabilitar());
    }

    public void InterromperDialogo()
    {
        atualizarPosicao = false;
        transform.SetParent(poolTransform);
        // Cancelling the pending hide stops it from running a second time after this one.
        CancelInvoke(metodoDesabilitar);
        DesabilitarDialogo();
    }

    void Desabilitar()
    {
        // The flag is cleared before deactivating, so the OnDisable this triggers does not
        // interrupt again.
        mostrandoDialogo = false;
        gameObject.SetActive(false);
        textoDialogo.text = null;
        atualizarRotacao = false;
        atualizarPosicao = false;
        transform.SetParent(poolTransform);
    }

    private void OnDisable()
    {
        // This handles the bubble being disabled mid-line, e.g. with its parent enemy. It still
        // returns to the pool.
        if (mostrandoDialogo) InterromperDialogo();
    }
}
