using Core.Model;

namespace FluxCore
{
    /// <summary>
    /// The game's side of a purchase: gives what a paid package contains.
    /// </summary>
    public interface IPaymentHandler
    {
        /// <summary>
        /// Gives the package's contents; false when the package has nothing the game can give.
        /// </summary>
        bool GiveRewards(Package package, string orderId);
    }
}
