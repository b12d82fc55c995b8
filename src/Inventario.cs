/*
 * Keeps one player's weapon slots in two parallel arrays: armasObj starts with the prefabs to
 * spawn and then holds the spawned objects, while armas holds their Arma components. On the owning
 * client, Start spawns each prefab over the network and selects slot 0; on other clients the slots
 * are filled through the three-argument PosicionarArma. AtivarArma and ExibirEfeitoUpgrade are
 * RPCs that the owner forwards to the other clients. The slot UI and details panel are found and
 * updated only on the owner, so every UI call sits behind photonView.IsMine.
 */
using System;
using UnityEngine;
using Photon.Pun;

public class Inventario : MonoBehaviour
{
    [Tooltip("Posicao de onde o inventario/arma ficara visualmente")]
    public GameObject posicaoInventario;
    public GameObject[] armasObj;
    private Arma[] armas;
    private SlotArma[] slotsUI;
    private int armaAtual;
    private DetalhesArma detalhesUI;
    private bool municaoInfinita = false;
    public GameObject particulasUpgrade;

    public delegate void AcaoArmaTrocada();
    public AcaoArmaTrocada OnArmaTrocada;
    private IdentificadorPlayer identificador;
    private int nArmasRuna = 0;
    private PhotonView photonView;

    void Awake()
    {
        identificador = GetComponent<IdentificadorPlayer>();
        photonView = GetComponent<PhotonView>();
    }

    void Start()
    {
        int idJogador = identificador.IdJogadorRef;
        
        // Sized before the ownership check so that copies owned by others also have slots for
        // PosicionarArma to fill.
        armas = new Arma[armasObj.Length]; // Inicializa o limite de armas do inventário
        if (!photonView.IsMine) return;

        // The UI root is found by a tag built from the player id; for example, id 1 gives
        // 1_Inventario.
        GameObject inventarioTransform = GameObject.FindGameObjectWithTag(idJogador + "_Inventario");
        slotsUI = inventarioTransform.GetComponentsInChildren<SlotArma>();
        // Sorting the UI slots by object name lines slotsUI[i] up with weapon slot i.
        Array.Sort(slotsUI, Comparar);

        detalhesUI = inventarioTransform.GetComponentInChildren<DetalhesArma>();

        for (int i = 0; i < armas.Length; i++)
        {
            if (armasObj[i] != null)
            {
                InstanciarArma(i, armasObj[i]);
            }
        }

        AtivarArma(0);
    }

    public void TrocarArma(int slot)
    {
        // Reselecting the current slot, switching while the current weapon is attacking, or
        // choosing an empty slot all do nothing.
        if (slot == armaAtual || armas[armaAtual].estaAtacando)
        {
            return;
        }
        if (armas[slot] != null)
        {
            SoundManager.Instance.PlaySFX(2, 0.2f, 1f, 0f);
            AtivarArma(slot);
        }
    }

    public void TrocarArma()
    {
        // Cycles forward to the next non-null slot, wrapping around. If the only weapon is the
        // current one, or no weapon is left, the loop comes back to it and TrocarArma ignores the
        // call.
        int newIdx = armaAtual;
        do
        {
            newIdx = (newIdx + 1) % armas.Length;
        } while (armas[newIdx] == null && newIdx != armaAtual);

        TrocarArma(newIdx);
    }

    /// <summary>
    /// Spawns the weapon over the network with the slot as instantiation data; with substituir, the
    /// object already in the slot is destroyed first.
    /// </summary>
    void InstanciarArma(int slot, GameObject arma, bool substituir = false)
    {
        if (substituir)
        {
            Destroy(armasObj[slot]);
        }

        armasObj[slot] = PhotonNetwork.Instantiate(arma.name, Vector3.zero, Quaternion.identity, 0, new object[] { slot } );

        Arma armaRef = armasObj[slot].GetComponentInChildren<Arma>();
        if (armaRef == null)
            armaRef = armasObj[slot].GetComponent<Arma>();
        
        armas[slot] = armaRef;

        if (municaoInfinita)
        {
            armas[slot].SetMunicaoInfinita(true);
        }

        if (photonView.IsMine)
            slotsUI[slot].SetIcone(armas[slot].icone);
        
        // Spawned hidden, so only AtivarArma makes a slot's weapon visible. Init is called here
        // only offline.
        armasObj[slot].SetActive(false);
        PosicionarArma(armasObj[slot].transform);
        if (PhotonNetwork.OfflineMode)
            armas[slot].Init();
    }
    public void PosicionarArma(Transform arma)
    {
        arma.SetParent(posicaoInventario.transform);
        arma.rotation = posicaoInventario.transform.rotation;
        arma.localRotation = Quaternion.identity;
        arma.localPosition = Vector3.zero;
    }

    public void PosicionarArma(Transform armaTransform, int slot, Arma arma)
    {
        PosicionarArma(armaTransform);

        // On copies owned by others, a prefab asset still stored in armasObj has no scene name and
        // is left alone; only a spawned object being replaced is destroyed.
        if (!photonView.IsMine)
        {
            if (armasObj[slot] != null)
            {
                if (!string.IsNullOrEmpty(armasObj[slot].scene.name))
                {
                    Destroy(armasObj[slot]);
                }
            }
            
            armasObj[slot] = armaTransform.gameObject;
            armas[slot] = arma;
        }
    }

    [PunRPC]
    void AtivarArma(int slot)
    {
        // The owner forwards the same slot to the other clients. When they run this RPC IsMine is
        // false, so it is not sent again.
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
            photonView.RPC("AtivarArma", RpcTarget.Others, slot);
        
        armaAtual = slot;

        // Every other non-empty slot is hidden and its UI slot switched off, so at most the
        // selected weapon stays shown.
        for (int i = 0; i < armasObj.Length; i++)
        {
            if (i != armaAtual && armasObj[i] != null)
            {
                armasObj[i].SetActive(false);
                if (photonView.IsMine)
                    slotsUI[i].SetAtivo(false);
            }
        }
        
        // Ativa a arma selecionada (se possuir alguma arma)
        if (armasObj[armaAtual] != null)
        {
            armasObj[armaAtual].SetActive(true);
        }

        // Se o ataque não pertence ao jogador local, não exibe os efeitos visuais na UI
        if (!photonView.IsMine) return;

        slotsUI[armaAtual].SetAtivo(true);

        detalhesUI.SetArmaDisplay(armas[armaAtual]);
        armas[armaAtual].AtualizarUI();

        if (OnArmaTrocada != null)
            OnArmaTrocada();
    }

    public void SetNovaArma(GameObject novaArma, bool ativarArma)
    {
        // -1 marks that no empty slot was found.
        int slot = -1;
        // Encontrar em qual slot colocar a nova arma
        for (int i = 0; i < armas.Length; i++)
        {
            if (armas[i] == null) 
            {
                slot = i;
                break;
            }
        }

        // Caso não tenha nenhum espaco vazio (ser 3 armas no inventario),
        // colocar a nova arma no lugar da arma atual
        if (slot == -1)
        {
            InstanciarArma(armaAtual, novaArma, true);
            slot = armaAtual;
        }
        else
        {
            InstanciarArma(slot, novaArma);
        }

        // A weapon put in the current slot is shown even without ativarArma, as it is now in hand.
        if (ativarArma || slot == armaAtual)
        {
            SoundManager.Instance.PlaySFX(2, 0.2f, 1f, 0f);
            AtivarArma(slot);
        }
        
        ExibirEfeitoUpgrade();
    }

    public void SetNovaArmaRuna(GameObject novaArma, bool ativarArma)
    {
        // The first two rune weapons go through SetNovaArma, and from the third on each one
        // replaces slot 0. Example: the third call raises the count to 3 and overwrites slot 0,
        // activating it if asked or if slot 0 is already selected. In this branch the upgrade
        // effect is shown only offline.
        nArmasRuna++;
        if (nArmasRuna < 3)
        {
            SetNovaArma(novaArma, ativarArma);
        }
        else
        {
            InstanciarArma(0, novaArma, true);

            if (ativarArma || armaAtual == 0)
            {
                AtivarArma(0);
            }

            if (PhotonNetwork.OfflineMode)
                ExibirEfeitoUpgrade();
        }

        
    }

    public void RemoverArmaAtual()
    {
        Destroy(armasObj[armaAtual]);
        armasObj[armaAtual] = null;
        armas[armaAtual] = null;
        
        // The object and slot are cleared on every copy, but the UI update and reselection happen
        // only on the owner.
        if (!photonView.IsMine) return;

        slotsUI[armaAtual].SetAtivo(false);
        slotsUI[armaAtual].SetIcone(null);

        // Tentar equipar outra arma que nao seja esta que foi removida
        for (int i = 0; i < armas.Length; i++)
        {
            // Selects the lowest-index weapon left. If none remains, nothing is activated and
            // armaAtual keeps pointing at the empty slot.
            if (armas[i] != null)
            {
                AtivarArma(i);
                break;
            }
        }
    }

    public Arma GetArmaAtual()
    {
        return armas[armaAtual];
    }
    public Arma[] GetArmasInventario()
    {
        // Returns the internal array itself, so callers see later slot changes, and any writes to
        // it change the inventory.
        return armas;
    }

    public void UpgradeDanoArmaAtual()
    {
        armas[armaAtual].UpgradeDano();
        // The upgrade counters are kept on the weapon and increased here after the upgrade is
        // applied.
        armas[armaAtual].upgradesDano++;
        
        ExibirEfeitoUpgrade();
        detalhesUI.RefreshDisplay();
    }

    public void AjustarTempoAtaqueArmaAtual(float tempo)
    {
        armas[armaAtual].AjustarTempoAtaque(tempo);
        armas[armaAtual].upgradesFireRate++;
        
        ExibirEfeitoUpgrade();
        detalhesUI.RefreshDisplay();
    }

    public void MunicaoMaximaArmaAtual()
    {
        armas[armaAtual].MunicaoMaxima();
        
        ExibirEfeitoUpgrade();
    }

    public void UpgradeMunicaoArmaAtual()
    {
        armas[armaAtual].UpgradeMunicao();
        armas[armaAtual].upgradesMunicao++;

        ExibirEfeitoUpgrade();
    }

    [PunRPC]
    void ExibirEfeitoUpgrade()
    {
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
            photonView.RPC("ExibirEfeitoUpgrade", RpcTarget.Others);

        // The particle object is only switched on here; nothing in this class turns it off.
        particulasUpgrade.SetActive(true);
    }

    public void MunicaoMaxima()
    {
        for (int i = 0; i < armas.Length; i++)
        {
            if (armas[i] != null)
            {
                armas[i].MunicaoMaxima();
            }
        }

        // Only the current weapon's UI is refreshed, as it is the one shown.
        armas[armaAtual].AtualizarUI();
    }

    public void UsarArmaAtual()
    {
        armas[armaAtual].Atacar();
    }

    public void DesabilitarInventario()
    {
        posicaoInventario.SetActive(false);
    }
    public void HabilitarInventario()
    {
        posicaoInventario.SetActive(true);
    }

    public void MunicaoInfinita()
    {
        // Stored so that InstanciarArma also applies infinite ammo to weapons obtained afterwards.
        municaoInfinita = true;
        for (int i = 0; i < armas.Length; i++)
        {
            if (armas[i] != null)
            {
                armas[i].SetMunicaoInfinita(municaoInfinita);
            }
        }

        armas[armaAtual].AtualizarUI();
    }

    // Utilizado quando o jogador ganha Maes, e o perfil dele é atualizado
    public void RefreshDetalhesDisplay()
    {
        detalhesUI.RefreshDisplay();
    }
    public void DesativarInfoCoop()
    {
        detalhesUI.DesativarInfoCoop();
    }

    int Comparar(SlotArma x, SlotArma y)
    {
        // Orders slots by GameObject name for the Array.Sort in Start.
        return x.gameObject.name.CompareTo(y.gameObject.name);
    }
    // ================== Métodos para usar com os botões mobile ==================
    public void IniciarAtaque()
    {
        // These mobile entry points act only on the currently selected weapon.
        armas[armaAtual].IniciarAtaque();
    }
    public void FinalizarAtaque()
    {
        armas[armaAtual].FinalizarAtaque();
    }

    public void Especial()
    {
        armas[armaAtual].Especial();
    }
}
