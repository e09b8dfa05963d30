/*
 * Declares a Singleton-derived class with no members of its own.
 */
using UnityEngine;

public class StageLevelDesignPanel : Singleton<StageLevelDesignPanel>
{
}
