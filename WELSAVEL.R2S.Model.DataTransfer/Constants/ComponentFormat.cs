/*
 * Component file formats: Fbx is 0 and Gltf 1.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum ComponentFormat
{
    Fbx,
    Gltf
}
