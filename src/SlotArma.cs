/*
 * One weapon slot in the UI. It shows an icon, tints its frame when active, and on click asks the
 * player's Inventario to switch to the weapon at idSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SlotArma : MonoBehaviour
{

    public Image iconeArma;
    public Image moldura;
    public Sprite molduraPadrao;
    public Sprite molduraAtiva;
    public Color corSlotAtivo;

    public int idSlot;

    public Button botaoSlot;

    Inventario inventario;

    Color corSlotPadrao;

    public Sprite Icone
    {
        get { return iconeArma.sprite; }
    }

    void Awake()
    {
        // The frame's starting colour is kept so SetAtivo(false) can return to it.
        corSlotPadrao = moldura.color;
    }

    void Start()
    {
        // Needs a Player-tagged object with an Inventario when Start runs.
        inventario = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventario>();
        botaoSlot.onClick.AddListener(TrocarArma);
    }

    public void SetAtivo(bool ativo)
    {
        if (ativo)
        {
            moldura.color = corSlotAtivo;
        }
        else
        {
            moldura.color = corSlotPadrao;
        }
    }

    public void SetIcone(Sprite icone)
    {
        // A null sprite hides the icon object instead of showing an empty image.
        if (icone != null)
        {
            iconeArma.sprite = icone;
            iconeArma.gameObject.SetActive(true);
        }
        else
        {
            iconeArma.sprite = null;
            iconeArma.gameObject.SetActive(false);
        }
    }

    void TrocarArma()
    {
        inventario.TrocarArma(idSlot);
    }
}
