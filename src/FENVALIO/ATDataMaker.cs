/*
 * Empty subclass; all of its behavior comes from ATDataMaker_ZQ.
 */
using UnityEngine;

namespace FENVALIO
{
	public class ATDataMaker : ATDataMaker_ZQ {
	
	}
}
