using System;

namespace WELSAVEL.R2S.Model;

public interface ISpaceTimePoint
{
    DateTime? DateTime { get; set; }
}
