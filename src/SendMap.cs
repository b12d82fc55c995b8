/*
 * Converts a float[,] map to bytes and back. The format is two Int32 dimensions followed by the
 * values row by row, with -1, -1 standing for a null map.
 */
using System.IO;

public class SendMap
{
    public static byte[] Serialize(float[,] toSerialize)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        if (toSerialize == null)
        {
            bw.Write(-1);
            bw.Write(-1);
        }
        else
        {
            int linhas = toSerialize.GetLength(0);
            int colunas = toSerialize.GetLength(1);
            bw.Write(linhas);
            bw.Write(colunas);
            for (int i = 0; i < linhas; i++)
            {
                for (int j = 0; j < colunas; j++)
                {
                    bw.Write(toSerialize[i, j]);
                }
            }
        }
        bw.Flush();
        // A 2 by 3 map gives 8 header bytes plus 6 floats of 4 bytes, 32 bytes in all.
        return ms.ToArray();
    }

    public static T Deserialize<T>(byte[] toDeserialize)
    {
        MemoryStream ms = new MemoryStream(toDeserialize);
        BinaryReader br = new BinaryReader(ms);
        int linhas = br.ReadInt32();
        int colunas = br.ReadInt32();
        if (linhas < 0 || colunas < 0)
            return default(T);
        // The product is computed as long so large dimensions cannot overflow int. A header that
        // claims more floats than the bytes left throws before the array is allocated.
        if ((long)linhas * colunas * sizeof(float) > ms.Length - ms.Position)
            throw new EndOfStreamException();
        float[,] mapa = new float[linhas, colunas];
        for (int i = 0; i < linhas; i++)
        {
            for (int j = 0; j < colunas; j++)
            {
                mapa[i, j] = br.ReadSingle();
            }
        }
        // The cast through object only works when T is float[,] or object; any other T throws
        // InvalidCastException.
        return (T)(object)mapa;
    }
}
