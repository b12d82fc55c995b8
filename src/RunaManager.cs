/*
 * Applies the player's selected runes at match start and tracks runes collected during the match.
 * The selection and the inventory are read from SaveManager. Each allowed rune spawns its prefab
 * from Resources under this object and puts its sprite in the player's display row. Co-op runes
 * usable by a joined player are then blanked in the saved selection. Collected runes stack onto an
 * inventory entry with the same ID or take the first free slot, and SalvarInventario writes the
 * inventory back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class RunaManager : MonoBehaviour
{
    public GameObject[] runaDisplays;

    private List<Runa> runasSelecionadas = new List<Runa>();
    private RunaDatabase database;

    private List<RunaDataTO> listaRunasInventario;
    private List<Runa> runasColetadas = new List<Runa>();

    /// <summary>
    /// -1 marks a free slot and 1 a taken one. Start fills it from the saved Slot values, which
    /// must fall inside InventarioRunas.numeroSlots.
    /// </summary>
    private int[] slots = new int[InventarioRunas.numeroSlots];

    public static RunaManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }

        database = GetComponent<RunaDatabase>();
    }

    private void Start()
    {
        runasSelecionadas = SaveManager.Instance.GetRunasSelecionadas();
        // GetInventario returns the Save's own list, so AddRuna edits the in-memory save data
        // before SalvarInventario writes it.
        listaRunasInventario = SaveManager.Instance.GetInventario();

        UsarRunas(GameManager.personagemSelecionado);

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = -1;
        }
        
        for (int i = 0; i < listaRunasInventario.Count; i++)
        {
            slots[listaRunasInventario[i].Slot] = 1;
        }
    }

    private void UsarRunas(int idPersonagem)
    {
        for (int i = 0; i < runasSelecionadas.Count; i++)
        {
            // An ID of -1 marks an empty selection entry.
            if (runasSelecionadas[i].ID != -1 && runasSelecionadas[i].Permitido(idPersonagem))
            {
                // With the selection [A, A, B] and A not stackable, A's prefab spawns at index 0
                // and is skipped at index 1; a stackable A spawns twice.
                if (runasSelecionadas[i].EfeitoAcumulavel || !JaUsou(runasSelecionadas[i], i))
                {
                    Instantiate(Resources.Load<GameObject>("Runas/" + runasSelecionadas[i].Referencia), transform);

                    Analytics.CustomEvent("RunaUtilizada", new Dictionary<string, object>
                    {
                        { "nome", runasSelecionadas[i].Referencia },
                        { "personagem", idPersonagem }
                    });
                }

                // The sprite is set even when the prefab was skipped as a duplicate. Child i
                // matches selection position i in the display row of the player added last.
                runaDisplays[GameManager.Instance.indexUltimoJogadorAdd].transform.GetChild(i).GetComponent<Image>().sprite = runasSelecionadas[i].GetSprite();
            }
        }

        //Remove runas co-op
        List<Runa> runasGravar = new List<Runa>(runasSelecionadas);
        bool encontrou = false;
        // Works on a copy, so runasSelecionadas keeps its co-op runes in memory and a later
        // AddPlayer call still applies them.
        for (int i = 0; i < runasGravar.Count; i++)
        {
            if(runasGravar[i].ID != -1 && runasGravar[i].Tipo == RunaType.TIPO_COOP)
            {
                encontrou = false;
                for (int j = 0; j < GameManager.Instance.idJogadores.Length; j++)
                {
                    if(GameManager.Instance.idJogadores[j] != null && runasGravar[i].Permitido(GameManager.Instance.idJogadores[j].idPersonagem))
                    {
                        encontrou = true;
                        break;
                    }
                }

                if(encontrou)
                    runasGravar[i] = new Runa();
            }
        }
        // Passing true writes the file and the cloud copy at once.
        SaveManager.Instance.SalvarRunasSelecionadas(runasGravar, true);
    }

    bool JaUsou(Runa runa, int index)
    {
        // Only earlier positions are checked, so the first occurrence of an ID is never reported
        // as used.
        for (int i = 0; i < index; i++)
        {
            if(runasSelecionadas[i].ID == runa.ID)
            {
                return true;
            }
        }
        return false;
    }
    
    public void ColetarRuna(int id)
    {
        Runa runa = database.FindById(id);
        // The rune is recorded as collected even when AddRuna finds no free slot for it.
        runasColetadas.Add(runa);
        AddRuna(runa);
    }

    private void AddRuna(Runa runa)
    {
        int index = GetIndex(runa);

        if (index != -1) //já tem, add quantidade
        {
            // Stacking onto an existing entry needs no slot, so a full inventory still accepts
            // more copies of a rune it already holds.
            listaRunasInventario[index].Quantidade++;
        }
        else
        {
            // If every slot is taken, index stays -1 and the rune is not kept, as in the menu's
            // inventory.
            for (int i = 0; i < slots.Length; i++)
            {
                if(slots[i] == -1)
                {
                    index = i;
                    break;
                }
            }
            if (index == -1)
                return;

            RunaDataTO runaData = new RunaDataTO();
            runaData.Runa = runa;
            runaData.Quantidade = 1;
            runaData.Slot = index;

            listaRunasInventario.Add(runaData);
            slots[index] = 1;
        }
    }

    private int GetIndex(Runa runa)
    {
        for (int i = 0; i < listaRunasInventario.Count; i++)
        {
            if (runa.ID == listaRunasInventario[i].Runa.ID)
            {
                return i;
            }
        }
        return -1;
    }

    public void SalvarInventario()
    {
        SaveManager.Instance.SalvarInventario(listaRunasInventario, true);
    }

    public List<Runa> GetRunasColetadas()
    {
        return runasColetadas;
    }

    public void AddPlayer(IdentificadorPlayer identificador)
    {
        UsarRunas(identificador.idPersonagem);
    }
}
