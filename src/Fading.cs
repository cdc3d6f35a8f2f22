/*
 * Declares Fading as a Singleton_DontDestroy subclass with no members of its own.
 */
using UnityEngine;

public class Fading : Singleton_DontDestroy<Fading> {
}
