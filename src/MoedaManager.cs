/*
 * Keeps two coin balances and mirrors each on a tagged UI Text when one exists. The player's
 * wallet is loaded from and saved through SaveManager. The match balance is only displayed and
 * never saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoedaManager : MonoBehaviour
{
    private Text txtSaldoJogador, txtSaldoPartida;
    public int saldoJogador, saldoPartida;

    public static MoedaManager Instance;

    void Awake()
    {
        // A second instance removes only this component, not its GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }

        // A missing tagged object leaves the text null, and the UI updates then skip it.
        GameObject guiSaldoJogador = GameObject.FindGameObjectWithTag("SaldoJogador");
        if (guiSaldoJogador != null)
        {
            txtSaldoJogador = guiSaldoJogador.GetComponent<Text>();
        }

        GameObject guiSaldoPartida = GameObject.FindGameObjectWithTag("SaldoPartida");
        if (guiSaldoPartida != null)
        {
            txtSaldoPartida = guiSaldoPartida.GetComponent<Text>();
        }
    }

    void Start()
    {
        saldoJogador = SaveManager.Instance.GetMoedas();
        saldoPartida = 0;
        AtualizarUISaldoJogador();
        AtualizarUISaldoPartida();
    }

    public void AddSaldoJogador(int moedas)
    {
        AddSaldoJogador(moedas, false);
    }

    /// <summary>
    /// gravar is passed straight to SaveManager.SalvarMoedas; the one-argument overload passes
    /// false.
    /// </summary>
    public void AddSaldoJogador(int moedas, bool gravar)
    {
        saldoJogador += moedas;
        AtualizarUISaldoJogador();
        SaveManager.Instance.SalvarMoedas(saldoJogador, gravar);
    }

    /// <summary>
    /// Refuses without change when the balance is short. With 30 coins, spending 50 returns false;
    /// spending 30 leaves 0 and returns true.
    /// </summary>
    public bool GastarSaldoJogador(int moedas)
    {
        if (moedas > saldoJogador)
        {
            return false;
        }

        saldoJogador -= moedas;
        AtualizarUISaldoJogador();
        SaveManager.Instance.SalvarMoedas(saldoJogador, false);
        return true;
    }

    public void AddSaldoPartida(int moedas)
    {
        saldoPartida += moedas;
        AtualizarUISaldoPartida();
    }

    void AtualizarUISaldoJogador()
    {
        if (txtSaldoJogador != null)
        {
            txtSaldoJogador.text = saldoJogador.ToString();
        }
    }

    void AtualizarUISaldoPartida()
    {
        if (txtSaldoPartida != null)
        {
            txtSaldoPartida.text = saldoPartida.ToString();
        }
    }
}
