/*
 * Holds the car the user picked and passes each selection to the view through its configurator,
 * which must be set before SelectCar is called.
 */
using XFramework.Core;

namespace Milerel.ZalvoTo.Mobile.Core
{
    public class CarSelectorViewModel : BaseViewModel<CarSelectorViewModel.IViewModelConfig>
    {
        public Car CurrentCar { get; private set; }

        public void SelectCar(Car car)
        {
            CurrentCar = car;
            Configurator.DisplayCar(car);
        }

        public interface IViewModelConfig : IViewModelConfigurator
        {
            void DisplayCar(Car car);
        }
    }
}
