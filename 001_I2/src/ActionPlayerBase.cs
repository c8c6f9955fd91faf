/*
 * Base action player whose play does nothing until a subclass overrides it.
 */
using TMPro;
using UnityEngine;



public class ActionPlayerBase :StateBehavior
{

	virtual public void play(string _s)
	{
	}


}
