/*
 * A component, active in edit mode too, that holds a node prefab and a node list.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;

[ExecuteInEditMode]
public class MapNodeSpawnTool : MonoBehaviour
{
    public GameObject NodePrefab;
    List<GameObject> nodes;
}
