/*
 * Draws editor gizmo spheres of radius raio, either at this object or at each transform returned
 * by GetComponentsInChildren.
 */
using UnityEngine;

public class GizmosSpawn : MonoBehaviour
{
    public float raio = 0.5f;
    public Color corGizmos = Color.red;
    public enum Tipo {
        This,
        Children
    }
    public Tipo exibirEm = Tipo.Children;
    void OnDrawGizmos()
    {
        Gizmos.color = corGizmos;
        if(exibirEm == Tipo.This){
            Gizmos.DrawSphere(transform.position, raio);
        }
        else if(exibirEm == Tipo.Children){
            // This array also holds the object's own transform, so Children mode draws a sphere
            // here too.
            Transform[] children = gameObject.GetComponentsInChildren<Transform>();
            foreach(Transform child in children)
                Gizmos.DrawSphere(child.position, raio);
        }
    }
}
