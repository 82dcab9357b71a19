/*
 * Describes a relative date filter period by id, description, offset and period type.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System;

namespace WELSAVEL.R2S.Model
{
    public class RelativeDateFilterPeriod
    {
        public RelativeDateFilterPeriodId RelativeDateFilterPeriodId { get; set; }
        /// <summary>
        /// Reads the wrapped integer from RelativeDateFilterPeriodId on each access.
        /// </summary>
        public int RelativeDateFilterPeriodIntId => RelativeDateFilterPeriodId.Value;
        public Guid ResourceId { get; set; }
        public string Description { get; set; }
        public int Offset { get; set; }
        public DateFilterPeriodType PeriodType { get; set; }

    }
}
