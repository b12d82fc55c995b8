/*
 * Runs the revive zone around a downed player. Other players standing in its trigger fill a
 * five-second timer, faster when there are more helpers. When the timer fills, every client hides
 * the progress canvas and disables this component, and the downed player's owner starts the
 * revival. Entering or leaving the zone, and helpers dying, switch the downed player between being
 * helped and waiting, and swap its HUD bars for the revive canvas. Enabling the component arms the
 * trigger and its marker; disabling it clears all progress.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using System.Collections.Generic;

public class ReviveCoop : MonoBehaviour
{

    public GameObject canvasRevivendo;
    public GameObject sinalizacaoTrigger;
    private VidaJogador vidaJogador;
    private Collider colliderRevive;
    private Slider sliderRevivendo;
    private JogadorHUD jogadorHUD;
    /// <summary>
    /// A set, so the same helper is counted only once.
    /// </summary>
    private HashSet<VidaJogador> jogadoresDentro;
    /// <summary>
    /// Scratch set for helpers found dead in a frame. It is needed because removing items from
    /// jogadoresDentro while enumerating it is not allowed.
    /// </summary>
    private HashSet<VidaJogador> removidos;
    private float timer;
    private float tempoParaReviver = 5f;

    void Awake()
    {
        vidaJogador = GetComponentInParent<VidaJogador>();
        colliderRevive = GetComponent<Collider>();
        sliderRevivendo = canvasRevivendo.GetComponentInChildren<Slider>();
        jogadoresDentro = new HashSet<VidaJogador>();
        removidos = new HashSet<VidaJogador>();
        // The slider's maximum matches the timer in seconds, so the bar is full when the timer
        // reaches 5.
        sliderRevivendo.maxValue = tempoParaReviver;
        ToggleCanvas(false);
    }

    void Update()
    {
        if (GameManager.jogoPausado) { return; }

        ChecarJogadoresAjudando();

        if (jogadoresDentro.Count > 0)
        {
            // Progress scales with the number of helpers: two helpers fill the 5 s bar in 2.5 s.
            // The timer drops back to 0 as soon as no one is inside.
            timer += Time.deltaTime * jogadoresDentro.Count;
            sliderRevivendo.value = timer;
            if (timer >= tempoParaReviver)
            {
                ReviverJogador();
            }
        }
        else
        {
            timer = 0f;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The parent check keeps the downed player's own collider from counting as a helper.
        if (other.CompareTag("Player") && other.transform != transform.parent)
        {
            vidaJogador.SetEsperandoReviver(false);
            jogadoresDentro.Add(other.GetComponent<VidaJogador>());
            ToggleCanvas(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && other.transform != transform.parent)
        {
            jogadoresDentro.Remove(other.GetComponent<VidaJogador>());
            // Waiting is restored only if the player is still down; after a revival the flag is
            // left alone.
            if (jogadoresDentro.Count == 0 && vidaJogador.estaMorto)
            {
                vidaJogador.SetEsperandoReviver(true);
                ToggleCanvas(false);
            }
        }
    }

    void ReviverJogador() {
        if (PhotonNetwork.OfflineMode)
        {
            ReviverJogadorPUN();
        }else{
            // The RPC goes through the downed player's view to all clients, including this one.
            vidaJogador.photonView.RPC("ReviverJogadorPUN", RpcTarget.All);
        }
    }

    public void ReviverJogadorPUN() {
        ToggleCanvas(false);
        // Only the owner of the downed player runs the revival itself.
        if (vidaJogador.photonView.IsMine) {
            vidaJogador.IniciarReviver(false);
        }
        // Disabling the component stops Update, so the revive fires once, and OnDisable then
        // clears the zone.
        enabled = false;
    }

    void ChecarJogadoresAjudando() {
        if (jogadoresDentro.Count > 0) {
            removidos.Clear();
            foreach (VidaJogador jogador in jogadoresDentro) {
                if (jogador.estaMorto) {
                    removidos.Add(jogador);
                }
            }
            jogadoresDentro.ExceptWith(removidos);
            if (jogadoresDentro.Count == 0 && vidaJogador.estaMorto) {
                vidaJogador.SetEsperandoReviver(true);
                ToggleCanvas(false);
            }
        }
    }

    void OnEnable()
    {
        colliderRevive.enabled = true;
        sinalizacaoTrigger.SetActive(true);
    }

    void OnDisable()
    {
        colliderRevive.enabled = false;
        timer = 0f;
        jogadoresDentro.Clear();
        sinalizacaoTrigger.SetActive(false);
    }

    void ToggleCanvas(bool ativar) {
        if (ativar)
        {
            // When shown, the canvas is turned toward the camera's parent.
            canvasRevivendo.transform.LookAt(Camera.main.transform.parent);
        }
        if (jogadorHUD != null)
        {
            // The HUD bars are hidden while the revive canvas is shown and restored when it is
            // hidden.
            jogadorHUD.ExibirBarras(!ativar);
        }
        canvasRevivendo.SetActive(ativar);
        // The slider restarts at 0 on every show or hide.
        sliderRevivendo.value = 0f;
    }

    /// <summary>
    /// Clears the helpers and the progress without disabling the zone.
    /// </summary>
    public void CancelarReviver() {
        jogadoresDentro.Clear();
        timer = 0f;
        ToggleCanvas(false);
    }

    public void SetJogadorHUD(JogadorHUD jogadorHUD) {
        this.jogadorHUD = jogadorHUD;
    }

}
