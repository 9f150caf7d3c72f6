/*
 * Declares an empty singleton class with no members of its own.
 */
using UnityEngine;
using AFramework;

public class FyberManager : Singleton<FyberManager>
{
    
}
