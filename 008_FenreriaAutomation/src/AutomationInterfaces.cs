/*
 * Concrete interface set that adds nothing to its base.
 */
namespace Fenreria.Automation
{
    public class AutomationInterfaces : AutomationBaseInterfaces
    {
        public AutomationInterfaces() : base()
        {

        }
    }
}
