/*
 * Loads every rune from a JSON text asset at startup and answers lookups with copies, so callers
 * can change the results without touching the stored list.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class RunaDatabase : MonoBehaviour
{
    private JsonData runaData;
    private List<Runa> database = new List<Runa>();

    private void Awake()
    {
        TextAsset runaJson = Resources.Load<TextAsset>("Runas/Runas");
        runaData = JsonMapper.ToObject(runaJson.ToString());
        PopularLista();
    }

    private void PopularLista()
    {
        for (int i = 0; i < runaData.Count; i++)
        {
            // LitJson serializes each array element again and maps it onto Runa's public
            // properties.
            database.Add(JsonMapper.ToObject<Runa>(runaData[i].ToJson()));
        }
    }

    public Runa FindById(int id)
    {
        // An id of -1 returns null at once, and an id with no match also returns null.
        if(id == -1)
            return null;

        foreach (Runa runa in database)
        {
            if(id == runa.ID)
            {
                return new Runa(runa);
            }
        }

        return null;
    }

    public List<Runa> FindAll()
    {
        List<Runa> runas = new List<Runa>();
        for (int i = 0; i < database.Count; i++)
        {
            runas.Add(new Runa(database[i]));
        }
        return runas;
    }

    public List<Runa> FindAllDesbloqueado()
    {
        List<Runa> runas = new List<Runa>();
        for (int i = 0; i < database.Count; i++)
        {
            // Keeps the runes whose first permission entry is -1 or 0; later entries are ignored.
            if(database[i].Permissoes[0] == -1 || database[i].Permissoes[0] == 0)
                runas.Add(new Runa(database[i]));
        }
        return runas;
    }

    public List<Runa> FindByPermissao(int idPersonagem)
    {
        List<Runa> runas = new List<Runa>();
        for (int i = 0; i < database.Count; i++)
        {
            // Unlike Runa.Permitido, only the first entry is compared, so a rune that lists a
            // character in a later slot is not returned.
            if (database[i].Permissoes[0] == idPersonagem)
                runas.Add(new Runa(database[i]));
        }
        return runas;
    }
}
