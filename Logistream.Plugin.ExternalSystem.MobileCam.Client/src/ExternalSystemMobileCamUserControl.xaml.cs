/*
 * Configuration control of the SmartphoneConnect client entity: its settings and status (bound to the
 * entity), the phones, the video clients and the operators' phone settings (the entity's collections),
 * the start/stop commands and a manual event. Every edit goes to the server through the entity.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Logistream.Plugin.ExternalSystem.MobileCam.Client
{
    public partial class ExternalSystemMobileCamUserControl : UserControl
    {
        private ExternalSystemMobileCam? _externalSystem;

        public ExternalSystemMobileCamUserControl()
        {
            InitializeComponent();
        }

        public ExternalSystemMobileCam? ExternalSystem
        {
            get => _externalSystem;
            set
            {
                _externalSystem = value;
                DataContext = value;
                if (value is null)
                    return;

                // The collections change on the data transfer driver's thread, under their SyncRoot.
                foreach (ICollection collection in new ICollection[] { value.ConnectedDevices, value.ConnectedClients, value.OperatorSettingsCollection })
                    BindingOperations.EnableCollectionSynchronization(collection, collection.SyncRoot);

                LvDevices.ItemsSource = value.ConnectedDevices;
                LvClients.ItemsSource = value.ConnectedClients;
                LbOperators.ItemsSource = value.OperatorSettingsCollection;
                CbEventOperator.ItemsSource = value.OperatorSettingsCollection;
            }
        }

        private void MobileCamServerStart_Click(object sender, RoutedEventArgs e) => ExternalSystem?.MobileCamServerStart();

        private void MobileCamServerStop_Click(object sender, RoutedEventArgs e) => ExternalSystem?.MobileCamServerStop();

        private void VideoServerStart_Click(object sender, RoutedEventArgs e) => ExternalSystem?.VideoServerStart();

        private void VideoServerStop_Click(object sender, RoutedEventArgs e) => ExternalSystem?.VideoServerStop();

        private void IpList_DropDownOpened(object sender, EventArgs e)
        {
            // The local IP list is refilled by the server every second
            ((ComboBox)sender).Items.Refresh();
        }

        private void AddMenu_Click(object sender, RoutedEventArgs e)
        {
            if (LbOperators.SelectedItem is not MobileCamOperatorSettings operatorSettings)
                return;

            // Without a menu the new one becomes the root; otherwise it goes under the selected menu (or the root)
            var node = TvMenu.SelectedItem as Menu;
            var parent = operatorSettings.Menu is null ? null : (node is Event ? node.Parent : node) ?? operatorSettings.Menu;
            operatorSettings.AddMenu(parent, TbNewNodeName.Text);
        }

        private void AddEvent_Click(object sender, RoutedEventArgs e)
        {
            if (LbOperators.SelectedItem is not MobileCamOperatorSettings operatorSettings || operatorSettings.Menu is null)
                return;

            var node = TvMenu.SelectedItem as Menu;
            operatorSettings.AddEvent((node is Event ? node.Parent : node) ?? operatorSettings.Menu, TbNewNodeName.Text);
        }

        private void RemoveMenu_Click(object sender, RoutedEventArgs e)
        {
            if (TvMenu.SelectedItem is Menu node)
                node.Owner.RemoveMenu(node);
        }

        private void AddChoice_Click(object sender, RoutedEventArgs e)
        {
            if (TvMenu.SelectedItem is not Event ev || string.IsNullOrEmpty(TbChoice.Text))
                return;

            ev.ChoiceList.Add(TbChoice.Text);
            ev.Owner.SendMenu();
        }

        private void RemoveChoice_Click(object sender, RoutedEventArgs e)
        {
            if (TvMenu.SelectedItem is not Event ev || LbChoices.SelectedItem is not string choice)
                return;

            ev.ChoiceList.Remove(choice);
            ev.Owner.SendMenu();
        }

        private void SendEvent_Click(object sender, RoutedEventArgs e)
        {
            if (ExternalSystem is null)
                return;

            try
            {
                var operatorSettings = CbEventOperator.SelectedItem as MobileCamOperatorSettings;
                ExternalSystem.SendEvent(uint.Parse(TbEventId.Text, CultureInfo.InvariantCulture), TbEventDeviceId.Text, TbEventLogin.Text,
                    operatorSettings?.Operator ?? Guid.Empty, TbEventType.Text, TbEventName.Text, TbEventValue.Text, DateTime.Now,
                    ParseFloat(TbEventLongitude), ParseFloat(TbEventLatitude), ParseFloat(TbEventAltitude),
                    ParseFloat(TbEventVertical), ParseFloat(TbEventBearing), ParseFloat(TbEventSpeed));
            }
            catch (FormatException ex)
            {
                MessageBox.Show(ex.Message);
            }
            catch (OverflowException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static float ParseFloat(TextBox textBox)
        {
            return float.Parse(textBox.Text, CultureInfo.InvariantCulture);
        }
    }
}
