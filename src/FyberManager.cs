/*
 * An empty singleton with only a parameterless constructor and no behaviour.
 */
using UnityEngine;
using AFramework;

public class FyberManager : Singleton<FyberManager>
{
	public FyberManager()
	{
	}
}
