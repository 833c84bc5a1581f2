/*
 * Empty MonoBehaviour; attached as a component, it adds no behaviour.
 */
using UnityEngine;

public class Moga_Input : MonoBehaviour {

}
