/*
 * Builds the rune shop from the unlocked runes in RunaDatabase, creating one RunaLojaSlot per
 * rune, and handles the purchases that slots pass back through Comprar. The runas and slots lists
 * grow together, so a rune's index in runas is also its slot's index, and slots report that index
 * on purchase and selection. A type 0 rune is hidden once it is in the inventory or selection, or
 * as soon as it is bought; runes of other types stay on sale. Language changes reach every slot
 * through the static Idioma event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LojaRunas : MonoBehaviour {

    [Header("UI")]
    public Transform slotPanel;
    public RunaLojaSlot slotLojaPrefab;
    public SmartScroll smartScroll;

    public List<RunaLojaSlot> slots = new List<RunaLojaSlot>();
    private RunaDatabase database;
    private InventarioRunas inventario;
    private SelecaoRunas selecao;
    private List<Runa> runas;

    public EventSystem eventSystem;

    public int IndexUltimoSlotSelecionado { get; set; }

    /// <summary>
    /// The rune components sit on the same GameObject as the shop, and Start relies on these
    /// references already being set.
    /// </summary>
    void Awake() {
        database = GetComponent<RunaDatabase>();
        inventario = GetComponent<InventarioRunas>();
        selecao = GetComponent<SelecaoRunas>();
    }

    void Start() {
        runas = database.FindAllDesbloqueado();
        AcrescentarRunas(0);

        Idioma.OnIdiomaAlterado += AtualizarIdioma;
    }

    /// <summary>
    /// Appends slots for runas from primeiroIndex to the end, so earlier slots are not duplicated;
    /// for example, 10 runes plus 3 new ones create slots 10 to 12.
    /// </summary>
    private void AcrescentarRunas (int primeiroIndex) {
        for (int i = primeiroIndex; i < runas.Count; i++) {
            RunaLojaSlot rls = Instantiate(slotLojaPrefab, slotPanel);
            rls.InitRunaLojaSlot(runas[i], i, this);
            slots.Add(rls);

            if (runas[i].Tipo == 0) {
                if (inventario.ExisteNoInventario(runas[i]) || selecao.ExisteNaSelecao(runas[i])) {
                    // slots[i] matches runas[i] only because both lists are appended in step.
                    slots[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public bool Comprar(Runa runa, int indexSlot) {
        if(MoedaManager.Instance.GastarSaldoJogador(runa.Preco)) {
            SoundManager.Instance.PlaySFX(1);
            inventario.AddRuna(runa.ID);

            if (runa.Tipo == 0) {
                slots[indexSlot].gameObject.SetActive(false);
            }

            // The balance has just dropped, so every slot recolors its price against the new
            // balance.
            for (int i = 0; i < slots.Count; i++) {
                slots[i].AtualizarPreco();
            }

            Analytics.CustomEvent("RunaComprada", new Dictionary<string, object> {
                { "nome",  runa.Referencia },
                { "preco", runa.Preco },
                { "saldoJogador", MoedaManager.Instance.saldoJogador },
            });

            return true;
        }

        SoundManager.Instance.PlaySFX(5);

        return false;
    }

    public void SelecionarPrimeiroSlot() {
        eventSystem.SetSelectedGameObject(slots[0].gameObject);
    }

    public void SelecionarUltimoSlot() {
        // This index is set by RunaLojaSlot.OnSelect and stays 0 until a slot has been selected.
        eventSystem.SetSelectedGameObject(slots[IndexUltimoSlotSelecionado].gameObject);
    }

    public void DesbloquearRunasPersonagem(int idPersonagem) {
        // A character id of 0 adds no runes.
        if(idPersonagem == 0) {
            return;
        }

        List<Runa> novasRunas = database.FindByPermissao(idPersonagem);
        // The old count becomes the first index for the new slots.
        int ultimoIndex = runas.Count;

        runas.AddRange(novasRunas);
        AcrescentarRunas(ultimoIndex);
    }

    //idioma
    private void AtualizarIdioma() {
        foreach (RunaLojaSlot r in slots) {
            r.AtualizarTexto();
        }
    }

    /// <summary>
    /// The static event has to be unsubscribed, or it keeps calling this shop after it is
    /// destroyed.
    /// </summary>
    void OnDestroy() {
        Idioma.OnIdiomaAlterado -= AtualizarIdioma;
    }
}
