/*
 * Declares an empty Unity component with no fields or behavior.
 */
using UnityEngine;
using System.Numerics;
public class EvoSkillLists : MonoBehaviour
{

}
