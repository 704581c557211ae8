/*
 * A waybill that points to its status, service type, package type and discount by id, with a
 * number and an addition time. The list view copies only the id, number and addition time.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Waybill : EntityBase
    {
        public Guid WaybillStatusId { get; set; }
        public Guid WaybillServiceTypeId { get; set; }
        public Guid WaybillPackageTypeId { get; set; }
        /// <summary>
        /// A non-nullable Guid, so an unset discount reads as Guid.Empty.
        /// </summary>
        public Guid WaybillDiscountId { get; set; }
        public string Number { get; set; }
        public DateTime AdditionTime { get; set; }
    }

    [Serializable]
    public class WaybillListView
    {
        public WaybillListView()
        {
        }

        public WaybillListView(Waybill waybill)
        {
            Id = waybill.Id;
            Number = waybill.Number;
            AdditionTime = waybill.AdditionTime;
        }

        public Guid Id { get; set; }
        public string Number { get; set; }
        public DateTime AdditionTime { get; set; }
    }
}
