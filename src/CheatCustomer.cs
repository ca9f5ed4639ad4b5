/*
 * Cheat whose buttons act on the CustomerManager at once. They force-spawn a customer group (true
 * asks for a sitting group) or destroy all customers. ApplyCheat is empty, so every effect comes
 * from the buttons.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatCustomer : BaseCheat
{
    [Inject]
    private CustomerManager _customerManager;

    public override void Prepare()
    {
        CheatArgumentHelper.SetButtonArgument(this, "Force Spawn CustomerGroup", () =>
        {
            _customerManager.ForceSpawnCustomerGroup(false);
        });

        CheatArgumentHelper.SetButtonArgument(this, "Force Spawn Sitting CustomerGroup", () =>
        {
            _customerManager.ForceSpawnCustomerGroup(true);
        });

        CheatArgumentHelper.SetButtonArgument(this, "Destroy All Customers", () =>
        {
            _customerManager.DebugDestroyAllCustomers();
        });
    }

    public override void ApplyCheat()
    {

    }
}
