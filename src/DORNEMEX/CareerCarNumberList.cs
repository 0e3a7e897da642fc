/*
 * Career car number list: a resource-list asset of CareerCarNumberInfo entries, and a runtime
 * wrapper that exposes those entries by id as ICareerCarNumberInfo through the shared id list
 * base.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DORNEMEX;

namespace DORNEMEX
{
	/// This is the runtime provider implementation.
	///
    public class CareerCarNumberList : IdDataList< CareerCarNumberResourceList, CareerCarNumberInfo, ICareerCarNumberInfo, CareerCarNumberId >, ICareerCarNumberList
	{
        public CareerCarNumberList( CareerCarNumberResourceList ccnrl ) : base( ccnrl ) { }
    }

	[Serializable]
	[CreateAssetMenu(fileName="New Career Car Number List.asset", menuName="DORNEMEX/Career Car Number List")]
	public class CareerCarNumberResourceList : IdResourceList< CareerCarNumberInfo, ICareerCarNumberInfo, CareerCarNumberId > {}
}
