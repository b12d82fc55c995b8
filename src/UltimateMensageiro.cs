/*
 * Launches a burst of bombs as an ultimate ability. The caster rolls each bomb's force and
 * direction once. Those arrays are then either used directly when offline or sent by RPC to all
 * clients, so every client spawns the same throws. The RPC handler checks the arrays, grants
 * invulnerability for the whole launch and starts a coroutine that fires one bomb per delay step.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

public class UltimateMensageiro : Ultimate
{
    [Header("Ultimate")]
    public GameObject bombaUltimate;

    public float forcaMinima;
    public float forcaMaxima;
    public int totalBombas = 10;
    public float delayLancamento = 0.1f;
    public Vector3 offsetInstancia = new Vector3(0, 1.5f, 0.8f);

    /// <summary>
    /// Horizontal direction components chosen by index. Only the indices travel over the network,
    /// so ParametrosValidos checks them against this array's length.
    /// </summary>
    private float[] direcoes = new float[4] { -1, -0.5f, 0.5f, 1 };

    public override void UsarUltimate()
    {
        base.UsarUltimate();

        // Values are rolled only on the caster and passed along, so receiving clients do not roll
        // their own.
        float[] forcaAleatoria = new float[totalBombas];
        int[] randomX = new int[totalBombas];
        int[] randomZ = new int[totalBombas];

        for (int i = 0; i < totalBombas; i++)
        {
            forcaAleatoria[i] = Random.Range(forcaMinima, forcaMaxima);
            // The integer overload of Random.Range excludes the upper bound, so the indices fall
            // in 0..3.
            randomX[i] = Random.Range(0, direcoes.Length);
            randomZ[i] = Random.Range(0, direcoes.Length);
        }

        if (PhotonNetwork.OfflineMode)
            UsarUltimatePUN(forcaAleatoria, randomX, randomZ);
        else
            photonView.RPC("UsarUltimatePUN", RpcTarget.All, forcaAleatoria, randomX, randomZ);
    }

    [PunRPC]
    void UsarUltimatePUN(float[] randomForce, int[] randomX, int[] randomZ)
    {
        // The arrays come from the network, so they are checked against this client's totalBombas
        // and direcoes before any indexing.
        if (!ParametrosValidos(randomForce, randomX, randomZ))
            return;

        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f, 1, 0);

        // Covers the whole launch plus 4 seconds: with the defaults, 0.1 * 10 + 4 = 5 seconds.
        vidaJogador.FicarInvensivel((delayLancamento * totalBombas) + 4);
        StartCoroutine(LancarBombas(randomForce, randomX, randomZ));
    }

    private bool ParametrosValidos(float[] forcas, int[] indicesX, int[] indicesZ)
    {
        if (forcas == null || indicesX == null || indicesZ == null)
            return false;

        // Longer arrays pass; only the first totalBombas entries are read.
        if (forcas.Length < totalBombas || indicesX.Length < totalBombas || indicesZ.Length < totalBombas)
            return false;

        for (int i = 0; i < totalBombas; i++)
        {
            if (indicesX[i] < 0 || indicesX[i] >= direcoes.Length || indicesZ[i] < 0 || indicesZ[i] >= direcoes.Length)
                return false;
        }
        return true;
    }

    IEnumerator LancarBombas(float[] randomForce, int[] randomX, int[] randomZ)
    {
        AtivarEfeitos(true);

        for (int i = 0; i < totalBombas; i++)
        {
            // The offset is added in world space and does not turn with the player.
            GameObject bomba = Instantiate(bombaUltimate, transform.position + offsetInstancia, Quaternion.identity);
            // Up is doubled so throws lean upward. For example, with up = (0,1,0), x = -1 and z =
            // 0.5, the vector is (-1,2,0.5), which normalizes to about (-0.44,0.87,0.22) before
            // scaling by the force.
            Vector3 diagonal = transform.up + transform.up + new Vector3(direcoes[randomX[i]], 0, direcoes[randomZ[i]]);
            bomba.GetComponent<Rigidbody>().AddForce(diagonal.normalized * randomForce[i]);

            SoundManager.Instance.PlaySFXAt(46, transform.position, 1, 1, 0.1f, 1, 1);

            yield return new WaitForSeconds(delayLancamento);
        }
        AtivarEfeitos(false);
    }
}
