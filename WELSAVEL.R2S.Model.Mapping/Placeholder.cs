namespace WELSAVEL.R2S.Model.Mapping;
