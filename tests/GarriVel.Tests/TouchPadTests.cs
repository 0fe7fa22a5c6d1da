using System.Collections.Generic;
using DialogResult = System.Windows.Forms.DialogResult;
using GarriVel.TouchPad.App.Helpers;
using GarriVel.TouchPad.App.Presenters;
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.App.Views.Classes;
using GarriVel.TouchPad.Domain;
using GarriVel.TouchPad.Domain.Classes;
using Microsoft.Win32;
using TouchPadDriver;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>
    /// The touch pad plug-in's jobs through its own presenters, with the driver's stand-in. WPF
    /// does not run here, so plain views stand in for the pages, and the trigger hands commands
    /// and page changes to the plug-in's presenter as its routed events do.
    /// </summary>
    public class TouchPadTests {
        readonly TouchPadDevice device = ObjectFactory.Device;
        readonly PadView pad = new PadView();
        readonly TouchPadPresenter presenter;

        public TouchPadTests() {
            Registry.CurrentUser.DeleteSubKeyTree(TouchPadDevice.SavedKey, false);
            device.RestoreDefaults();
            presenter = AppObjectFactory.NewTouchPadPresenter(pad);
            presenter.ViewRepository = new ViewRepositoryClass { ViewFactory = new PageFactory(presenter) };
        }

        T Page<T>(ViewType type) where T : class {
            presenter.activate(type);
            return pad.ActiveView as T;
        }

        static int? Saved(string setting) {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TouchPadDevice.SavedKey))
                return key == null ? null : (int?)key.GetValue(setting);
        }

        [Fact]
        public void TappingChangesReachTheDriverOnlyOnApplyAndAreSaved() {
            var page = Page<TappingPage>(ViewType.Tapping);
            Assert.True(page.IsTapEnabled && page.IsDragEnabled && !page.IsDragLockEnabled);

            page.IsTapEnabled = false;
            page.Presenter.toggleIsTapEnabled();
            page.IsDisabledIfMouseAttached = true;
            page.Presenter.toggleIsDisabledIfMouseAttached();
            Assert.True(pad.IsDirty);
            Assert.Equal(3, device.GetValue("TapFlags"));

            presenter.apply();
            Assert.False(pad.IsDirty);
            Assert.Equal(2, device.GetValue("TapFlags"));
            Assert.Equal(1, device.GetValue("DisableIfMouseAttached"));
            Assert.Equal(2, Saved("TapFlags"));
        }

        [Fact]
        public void CancelDropsTheSensitivityChangesAndShowsTheDriverValuesAgain() {
            var page = Page<SensitivityPage>(ViewType.Sensitivity);
            page.ContactArea = 9;
            page.Presenter.setContactArea();
            Assert.True(pad.IsDirty);

            presenter.cancel();
            Assert.False(pad.IsDirty);
            Assert.Equal(5, page.ContactArea);
            presenter.apply();
            Assert.Equal(5, device.GetValue("ContactArea"));
        }

        [Fact]
        public void AScrollingChangeReplacesTheOneQueuedBeforeAndGoingBackDropsIt() {
            var page = Page<ScrollingPage>(ViewType.Virtual_Scrolling);
            page.ScrollingSpeed = 8;
            page.Presenter.setScrollingSpeed();
            page.ScrollingSpeed = 7;
            page.Presenter.setScrollingSpeed();
            page.IsEnabledChiralMotion = true;
            page.Presenter.toggleIsEnabledChiralMotion();
            page.IsEnabledChiralMotion = false;
            page.Presenter.toggleIsEnabledChiralMotion();
            Assert.True(pad.IsDirty);
            Assert.Equal(5, device.GetValue("ScrollingSpeed"));

            presenter.apply();
            Assert.Equal(7, device.GetValue("ScrollingSpeed"));
            Assert.Equal(0, device.GetValue("ChiralMotion"));

            page.ScrollingSpeed = 7;
            page.Presenter.setScrollingSpeed();
            Assert.False(pad.IsDirty);
        }

        [Fact]
        public void RestoreDefaultsAsksThenResetsRefreshesAndSavesAndCancelInTheDialogKeepsAll() {
            var page = Page<ScrollingPage>(ViewType.Virtual_Scrolling);
            page.VerticalScrollSize = 9;
            page.Presenter.setVerticalScrollSize();
            presenter.apply();
            page.HorizontalScrollSize = 1;
            page.Presenter.setHorizontalScrollSize();

            Suite.Answering(DialogResult.Cancel, presenter.restore);
            Assert.True(pad.IsDirty);
            Assert.Equal(9, device.GetValue("VerticalScrollSize"));

            Suite.Answering(DialogResult.OK, presenter.restore);
            Assert.False(pad.IsDirty);
            Assert.Equal(3, device.GetValue("VerticalScrollSize"));
            Assert.Equal(3, device.GetValue("HorizontalScrollSize"));
            Assert.Equal(3, page.VerticalScrollSize);
            Assert.Equal(3, Saved("VerticalScrollSize"));
        }

        class PadView : TouchPadView {
            public bool IsDirty { get; set; }
            public NavigationView NavigationView { get; set; }
            public ContentView ActiveView { get; set; }
        }

        /// <summary>Hands the pages' events to the plug-in's presenter, as its routed events do.</summary>
        class Relay : EventTrigger {
            readonly TouchPadPresenter presenter;
            public Relay(TouchPadPresenter presenter) { this.presenter = presenter; }
            public void fire(EquatableCommand equatableCommand) { presenter.receive(equatableCommand); }
            public void fire(ViewType value) { presenter.activate(value); }
        }

        /// <summary>Builds the pages as ViewFactoryClass does, with plain views.</summary>
        class PageFactory : ViewFactory {
            readonly Relay relay;
            public PageFactory(TouchPadPresenter presenter) { relay = new Relay(presenter); }

            public View newView(ViewType type) {
                ContentView page;
                switch (type) {
                    case ViewType.Tapping: {
                        var view = new TappingPage();
                        view.Presenter = new TappingPresenter { View = view, EventTrigger = relay, Model = ObjectFactory.NewTouchPadService() };
                        page = view;
                        break;
                    }
                    case ViewType.Sensitivity: {
                        var view = new SensitivityPage();
                        view.Presenter = new SensitivityPresenter { View = view, EventTrigger = relay, Model = ObjectFactory.NewTouchPadService() };
                        page = view;
                        break;
                    }
                    default: {
                        var view = new ScrollingPage();
                        view.Presenter = new VirtualScrollingPresenter { View = view, EventTrigger = relay, Model = ObjectFactory.NewTouchPadService() };
                        page = view;
                        break;
                    }
                }
                page.refresh();
                return page;
            }
        }

        class TappingPage : TappingView {
            public TappingPresenter Presenter;
            public ViewType Type { get { return ViewType.Tapping; } }
            public void refresh() { Presenter.refresh(); }
            public bool IsTapEnabled { get; set; }
            public bool IsDragEnabled { get; set; }
            public bool IsDragLockEnabled { get; set; }
            public bool IsDisabledIfMouseAttached { get; set; }
        }

        class SensitivityPage : SensitivityView {
            public SensitivityPresenter Presenter;
            public ViewType Type { get { return ViewType.Sensitivity; } }
            public void refresh() { Presenter.refresh(); }
            public int ContactArea { get; set; }
            public int FingerPressure { get; set; }
        }

        class ScrollingPage : VirtualScrollingView {
            public VirtualScrollingPresenter Presenter;
            public ViewType Type { get { return ViewType.Virtual_Scrolling; } }
            public void refresh() { Presenter.refresh(); }
            public bool IsEnabledVerticalScrolling { get; set; }
            public bool IsEnabledHorizontalScrolling { get; set; }
            public bool IsEnabledCoasting { get; set; }
            public bool IsEnabledEdgeMotion { get; set; }
            public bool IsEnabledChiralMotion { get; set; }
            public int ScrollingSpeed { get; set; }
            public int VerticalScrollSize { get; set; }
            public int HorizontalScrollSize { get; set; }
            public bool ScrollItemUnderPointer { get; set; }
            public bool ScrollSelectedItem { get; set; }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }
    }
}
