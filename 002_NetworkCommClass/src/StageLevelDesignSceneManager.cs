/*
 * Declares a Singleton-derived class that adds no members of its own.
 */
using UnityEngine;

public class StageLevelDesignSceneManager : Singleton<StageLevelDesignSceneManager>
{
}
