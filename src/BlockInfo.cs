/*
 * Holds a material reference for a block and has no logic of its own.
 */
using UnityEngine;

public class BlockInfo : MonoBehaviour
{
    public Material
        mat;
}
