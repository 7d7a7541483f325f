public enum ApplePurchaseResult
{
    Success,
    /// <summary>
    /// 本地没有这个项目
    /// </summary>
    NotExist,
    /// <summary>
    /// 支付后的验证返回失败
    /// </summary>
    ReceiptError,
    /// <summary>
    /// 玩家点击取消
    /// </summary>
    Cancel,
    /// <summary>
    /// 客户端无效（已被破解）
    /// </summary>
    InvalidClient,
    /// <summary>
    /// 禁止支付（iPhone上面通常勾选了限制）
    /// </summary>
    PaymentNotAllowed,
    /// <summary>
    /// 支付无效（StoreKit是不是被欺骗了）
    /// </summary>
    PaymentInvalid,
    /// <summary>
    /// 产品不可用（iTunes没有这个商品存在）
    /// </summary>
    ProductNotAvailable,
    /// <summary>
    /// 访问权限被拒绝（证书问题）
    /// </summary>
    CloudServicePermissionDenied,

    /// <summary>
    /// Unknown takes 9, after the eight codes that follow Success at 0.
    /// </summary>
    Unknown,
    /// <summary>
    /// None is fixed at 255, the largest byte value, clear of the sequential codes.
    /// </summary>
    None = 255
}
