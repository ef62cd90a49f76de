/// <summary>
/// 版本类型: which payment paths a build carries.
/// </summary>
public enum PackageType
{
    QD,
    ThreeNet,
    ThreeNet_And_QD
}
