/*
 * Names the two ways instanced models can be drawn.
 */
namespace Abi_2_Library.InstancedModelProcessor
{
    /// <summary>
    /// モデルインスタンス処理の一手法。
    /// </summary>
    public enum InstancingTechnique
    {
        HardwareInstancing,
        ShaderInstancing,
    }
}
