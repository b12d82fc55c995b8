/*
 * Keeps one persistent Save in memory and syncs it with an encrypted local file and a cloud copy
 * through PlayGamesManager. Getters and Salvar methods read or replace parts of the Save. Passing
 * gravar true serializes the whole Save to JSON with LitJson after stripping rune sprites, then
 * encrypts and writes the file and uploads the same JSON. At startup the local file is loaded.
 * When a cloud Save arrives, SaveMaisAtualizado picks the winning copy and the other side is
 * overwritten.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using ExitGames.Client.Photon;

public class SaveManager : MonoBehaviour
{
    private string path;
    /// <summary>
    /// Key used by both Gravar and Ler; a file written with one key cannot be read back with
    /// another.
    /// </summary>
    private const string password = "SAVE_PASSWORD_PLACEHOLDER";

    private Save save;

    public static SaveManager Instance;

    private void Awake()
    {
        // A second instance removes its whole GameObject, while the first survives scene loads, so
        // the file is loaded once per run.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            path = Application.persistentDataPath + "/save.data";

            Carregar();
        }
    }

    /// <summary>
    /// Builds fresh RunaDataTO entries with copied Runa objects, so clearing their sprites does not
    /// reach the caller's data.
    /// </summary>
    public void SalvarInventario(List<RunaData> runaData, bool gravar)
    {
        save.inventario = new List<RunaDataTO>();
        
        for (int i = 0; i < runaData.Count; i++)
        {
            save.inventario.Add(new RunaDataTO(new Runa(runaData[i].runa), runaData[i].quantidade, runaData[i].slot));
            save.inventario[i].Runa.Sprite = null;
        }

        if (gravar)
        {
            Salvar();
        }
    }
   
    public void SalvarInventario(List<RunaDataTO> runaData, bool gravar)
    {
        // Keeps the caller's list itself, so later edits to that list change the Save, and
        // SaveToJson clears sprites on those shared Runa objects.
        save.inventario = runaData;

        if (gravar)
        {
            Salvar();
        }
    }

    public List<RunaDataTO> GetInventario()
    {
        return save.inventario;
    }

    public void SalvarRunasSelecionadas(List<Runa> runas, bool gravar)
    {
        save.runasSelecionadas = new List<Runa>();

        for (int i = 0; i < runas.Count; i++)
        {
            // Copies each rune field by field, so nulling the sprite here leaves the caller's Runa
            // objects untouched.
            save.runasSelecionadas.Add(new Runa(runas[i].ID, runas[i].Preco, runas[i].Tipo, runas[i].EfeitoAcumulavel, runas[i].Permissoes, runas[i].Referencia));
            save.runasSelecionadas[i].Sprite = null;
        }

        if (gravar)
        {
            Salvar();
        }
    }

    public List<Runa> GetRunasSelecionadas()
    {
        return save.runasSelecionadas;
    }

    public void SalvarMoedas(int moedas, bool gravar)
    {
        save.moedas = moedas;

        if (gravar)
        {
            Salvar();
        }
    }

    public int GetMoedas()
    {
        return save.moedas;
    }

    public void SalvarDesbloqueavelMapa(string key, bool desbloqueado, bool gravar)
    {
        // Inserts the key or overwrites its value.
        if (save.mapas.ContainsKey(key)) save.mapas[key] = desbloqueado;
        else save.mapas.Add(key, desbloqueado);

        if (gravar)
        {
            Salvar();
        }
    }

    public bool GetDesbloqueavelMapa(string key)
    {
        // A key that was never saved reads as locked.
        if (save.mapas.ContainsKey(key)) return save.mapas[key];
        return false; 
    }

    public void SalvarDesbloqueavelPersonagem(string key, bool desbloqueado, bool gravar)
    {
        if (save.personagens.ContainsKey(key)) save.personagens[key] = desbloqueado;
        else save.personagens.Add(key, desbloqueado);

        if (gravar)
        {
            Salvar();
        }
    }

    public bool GetDesbloqueavelPersonagem(string key)
    {
        if (save.personagens.ContainsKey(key)) return save.personagens[key];
        return false;
    }

    public void SalvarHighscore(HighScore novoHighscore, bool gravar)
    {
        save.highscore = novoHighscore;

        if (gravar)
        {
            Salvar();
        }
    }

    public HighScore GetHighScore()
    {
        return save.highscore;
    }

    public void Salvar()
    {
        // Writes the file first, then uploads the same JSON text.
        string conteudoJson = SaveToJson(save);

        Gravar(conteudoJson);

        PlayGamesManager.Instance.SaveData(conteudoJson);
    }

    public void Carregar()
    {
        // Starts from an empty Save, so a missing file leaves empty collections. Unlike
        // JsonToSave, malformed data here throws out of Awake.
        save = new Save();
        string data = Ler();

        if (data != null)
        {
            save = JsonMapper.ToObject<Save>(data);
        }
    }

    public void Carregar(Save saveNuvem)
    {
        int saveMaisAtual = SaveMaisAtualizado(save, saveNuvem);

        // Ties return 0, so the local save wins and is uploaded.
        if (saveMaisAtual == 1) //Save da nuvem é mais recente
        {
            save = saveNuvem;
            // The cloud copy also overwrites the local file, and the menu is refreshed if one is
            // in the scene.
            Gravar(SaveToJson(save));

            MenuPrincipal menuPrincipal = FindObjectOfType<MenuPrincipal>();
            if (menuPrincipal != null)
                menuPrincipal.Refresh();
        }
        else //save.SaveMaisAtualizado == 0 -> sobe o save local para a nuvem
        {
            PlayGamesManager.Instance.SaveData(SaveToJson(save));
        }
    }

    public void ExcluirProgresso()
    {
        // Clears the local file, the memory copy and the cloud copy.
        Deletar();
        save = new Save();

        PlayGamesManager.Instance.DeleteData();

        MenuPrincipal menuPrincipal = FindObjectOfType<MenuPrincipal>();
        if (menuPrincipal != null)
            menuPrincipal.Refresh();
    }

    public string SaveToJson(Save novoSave)
    {
        // Changes the Save it is given, not a copy, because the sprites are cleared in place
        // before serializing.
        foreach (RunaDataTO runaData in novoSave.inventario)
        {
            if (runaData.Runa != null)
                runaData.Runa.Sprite = null;
        }

        foreach (Runa runa in novoSave.runasSelecionadas)
        {
            if(runa != null)
                runa.Sprite = null;
        }

        return JsonMapper.ToJson(novoSave);
    }

    public Save JsonToSave(string json)
    {
        Save save = new Save();

        try
        {
            // Empty or malformed JSON yields a fresh empty Save; exceptions other than
            // JsonException still propagate.
            if (!string.IsNullOrEmpty(json))
            {
                save = JsonMapper.ToObject<Save>(json);
            }
        }
        catch (JsonException je)
        {
            Debug.Log("Error on parsing json from cloud: " + je.Message);
        }

        return save;
    }

    /// <summary>
    /// Compara os 2 saves para saber qual é mais atualizado
    /// </summary>
    /// <returns>0 o primeiro file é mais atualizado, 1 o segundo</returns>
    /// <param name="save1"></param>
    /// <param name="save2"></param>
    public int SaveMaisAtualizado(Save save1, Save save2)
    {
        // Tiebreakers in order: unlocked maps plus characters, then non-empty type-0 runes in the
        // inventory and selection, then which save has a highscore, then highscore Round, then
        // coins, and finally save1. For example, 3 unlocks each, equal runes, no highscores, and
        // 120 versus 80 coins returns 0.
        int resTemp = 0; 

        int desbloqueadosSave1 = 0;
        int desbloqueadosSave2 = 0;

        foreach (KeyValuePair<string, bool> item in save1.mapas)
        {
            if (item.Value) desbloqueadosSave1++;
        }

        foreach (KeyValuePair<string, bool> item in save1.personagens)
        {
            if (item.Value) desbloqueadosSave1++;
        }

        foreach (KeyValuePair<string, bool> item in save2.mapas)
        {
            if (item.Value) desbloqueadosSave2++;
        }

        foreach (KeyValuePair<string, bool> item in save2.personagens)
        {
            if (item.Value) desbloqueadosSave2++;
        }

        if (desbloqueadosSave1 > desbloqueadosSave2) resTemp = 0;
        else if (desbloqueadosSave2 > desbloqueadosSave1) resTemp = 1;
        else //verificando runas
        {
            int runasInvSave1 = 0;
            int runasInvSave2 = 0;

            foreach (var item in save1.inventario)
            {
                // Counts entries, not their Quantidade, so one stack of five counts as one rune.
                if (item.Runa != null && item.Runa.ID != -1 && item.Runa.Tipo == 0) runasInvSave1++;
            }

            foreach (var item in save1.runasSelecionadas)
            {
                if (item != null && item.ID != -1 && item.Tipo == 0) runasInvSave1++;
            }

            foreach (var item in save2.inventario)
            {
                if (item.Runa != null && item.Runa.ID != -1 && item.Runa.Tipo == 0) runasInvSave2++;
            }

            foreach (var item in save2.runasSelecionadas)
            {
                if (item != null && item.ID != -1 && item.Tipo == 0) runasInvSave2++;
            }

            if (runasInvSave1 > runasInvSave2) resTemp = 0;
            else if (runasInvSave2 > runasInvSave1) resTemp = 1;
            else if(save1.highscore == null && save2.highscore != null) resTemp = 1; //caso raro de save sendo null
            else if (save2.highscore == null && save1.highscore != null) resTemp = 0; //caso raro de save sendo null
            else if (save1.highscore != null && save2.highscore != null && save1.highscore.Round > save2.highscore.Round) resTemp = 0;
            else if (save1.highscore != null && save2.highscore != null && save2.highscore.Round > save1.highscore.Round) resTemp = 1;
            else if (save1.moedas > save2.moedas) resTemp = 0;
            else if (save2.moedas > save1.moedas) resTemp = 1;
            else resTemp = 0;
        }

        return resTemp;
    }

    public bool SaveEstaVazio()
    {
        // The highscore is not part of the emptiness test.
        if(save == null) 
            return true;

        return save.inventario.Count == 0 && save.moedas == 0 && save.runasSelecionadas.Count == 0 && save.mapas.Count == 0 && save.personagens.Count == 0;
    }

    private void Gravar(string conteudo)
    {
        System.IO.FileStream arquivo = null;
        try
        {
            // FileMode.Create replaces any earlier file, so each write holds only the latest Save.
            conteudo = Assets.USecurity.AES.Encrypt(conteudo, password);

            arquivo = new System.IO.FileStream(path, System.IO.FileMode.Create);
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(arquivo, System.Text.Encoding.UTF8))
            {
                sw.Write(conteudo);
            }
        }
        catch
        {
            throw;
        }
        finally
        {
            if (arquivo != null) arquivo.Dispose();
        }
    }

    private string Ler()
    {
        string resultado = null;
        // No file leaves the result null, which Carregar treats as a new game.
        if (System.IO.File.Exists(path))
        {
            try
            {
                resultado = System.IO.File.ReadAllText(path, System.Text.Encoding.UTF8);
            }
            catch
            {
                throw;
            }
        }

        if(resultado != null) //se nao for nulo, descriptografa
            resultado = Assets.USecurity.AES.Decrypt(resultado, password);

        return resultado;
    }

    private void Deletar()
    {
        if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
    }
}

[Serializable]
public class RunaDataTO
{
    /// <summary>
    /// The parameterless constructor below lets LitJson create entries when reading a save.
    /// </summary>
    public RunaDataTO(Runa runa, int quantidade, int slot)
    {
        Runa = runa;
        Quantidade = quantidade;
        Slot = slot;
    }

    public RunaDataTO()
    {

    }

    public Runa Runa { get; set; }
    public int Quantidade { get; set; }
    public int Slot { get; set; }
}

[Serializable]
public class Save
{
    public List<RunaDataTO> inventario;
    public List<Runa> runasSelecionadas;
    public int moedas;
    public Dictionary<string, bool> mapas;
    public Dictionary<string, bool> personagens;
    public HighScore highscore;

    /// <summary>
    /// Non-null empty collections let SaveMaisAtualizado and SaveEstaVazio iterate without checks;
    /// highscore starts null.
    /// </summary>
    public Save()
    {
        inventario = new List<RunaDataTO>();
        runasSelecionadas = new List<Runa>();
        mapas = new Dictionary<string, bool>();
        personagens = new Dictionary<string, bool>();
    }

    /// <summary>
    /// Reports counts of maps and characters, not their unlock values.
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;

        s += "Moedas: " + moedas;
        s += "\nMapas: " + mapas.Count;
        s += "\nPersonagens: " + personagens.Count;

        return s;
    }
}
