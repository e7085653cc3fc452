// Stand-in for Caliburn 1.x Caliburn.PresentationFramework.ApplicationModel presenters: IPresenter, Presenter, MultiPresenterManager.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Caliburn.PresentationFramework.ApplicationModel
{
    public interface IPresenter
    {
        bool IsActive { get; }
        event EventHandler WasShutdown;
        void Initialize();
        void Activate();
        void Deactivate();
        void Shutdown();
    }

    public class Presenter : PropertyChangedBase, IPresenter
    {
        public bool IsInitialized { get; private set; }

        public bool IsActive { get; private set; }

        public event EventHandler WasShutdown;

        public virtual void Initialize()
        {
            IsInitialized = true;
        }

        /// <summary>Initializes on first activation.</summary>
        public virtual void Activate()
        {
            if (!IsInitialized) Initialize();
            IsActive = true;
        }

        public virtual void Deactivate()
        {
            IsActive = false;
        }

        public virtual void Shutdown()
        {
            IsActive = false;
            var handler = WasShutdown;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    /// <summary>Holds several presenters and shows one of them, CurrentPresenter, at a time.</summary>
    public class MultiPresenterManager : Presenter
    {
        private IPresenter m_currentPresenter;

        public MultiPresenterManager()
        {
            Presenters = new ObservableCollection<IPresenter>();
        }

        public ObservableCollection<IPresenter> Presenters { get; private set; }

        /// <summary>Deactivates the previous presenter and, while this manager is active, activates the new one.</summary>
        public IPresenter CurrentPresenter
        {
            get { return m_currentPresenter; }
            set
            {
                if (m_currentPresenter == value) return;
                if (m_currentPresenter != null) m_currentPresenter.Deactivate();
                m_currentPresenter = value;
                if (value != null && IsActive) value.Activate();
                NotifyOfPropertyChange("CurrentPresenter");
            }
        }

        /// <summary>Adds the presenter if new and makes it current; a presenter that shuts down is removed.</summary>
        public void Open(IPresenter presenter)
        {
            if (!Presenters.Contains(presenter))
            {
                Presenters.Add(presenter);
                presenter.WasShutdown += OnPresenterShutdown;
            }
            CurrentPresenter = presenter;
        }

        public override void Activate()
        {
            base.Activate();
            if (CurrentPresenter != null) CurrentPresenter.Activate();
        }

        public override void Deactivate()
        {
            if (CurrentPresenter != null) CurrentPresenter.Deactivate();
            base.Deactivate();
        }

        public override void Shutdown()
        {
            Deactivate();
            foreach (var presenter in Presenters.ToList())
                presenter.Shutdown();
            base.Shutdown();
        }

        private void OnPresenterShutdown(object sender, EventArgs e)
        {
            var presenter = (IPresenter)sender;
            presenter.WasShutdown -= OnPresenterShutdown;
            Presenters.Remove(presenter);
            if (CurrentPresenter == presenter)
                CurrentPresenter = Presenters.Count > 0 ? Presenters[Presenters.Count - 1] : null;
        }
    }
}
