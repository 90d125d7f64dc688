/*
 * Base for elcity visuals: shared handler, on-state, overridable init_graph.
 */
using UnityEngine;

public class elcity_graph: MonoBehaviour
{
	public elcity hnd;
	public bool is_on;
	public virtual void init_graph()
	{
	}
}
