/*
 * Drives the trips screen: a grouped list of trips, the current shift, and commands to accept or
 * refuse every pending trip at once. OnViewAppearing loads trips and then the shift in the
 * background, subscribes to handler change events, and starts a one-second timer. That timer
 * counts down pending trips, refuses those that expired, and updates break time. List changes from
 * refreshes and change events are applied on the main thread, and the collection-changed handler
 * re-notifies the derived properties. OnViewDisappearing removes the subscriptions and makes the
 * timer stop on its next tick.
 */
using EllaRen.Common;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using EllaRen.Models;
using EllaRen.Resources;
using EllaRen.Services.Device;
using EllaRen.ViewModels.Base;
using EllaRen.ViewModels.Popups;
using SolneTor.Rest;
using MDTWeb.Enums;
using MDTWeb.Handlers;
using MDTWeb.Models;
using EllaRen.Services.Notifications;
using System.Collections.Specialized;

namespace EllaRen.ViewModels
{
    public class TripsViewModel : BaseViewModel
    {
        private readonly IDeviceService deviceService;
        private readonly ITripHandler tripHandler;
        private readonly IShiftHandler shiftHandler;
        private readonly INotificationService notificationService;

        /// <summary>
        /// The accept and refuse commands keep their busy flag set for at least this long, even
        /// when the request finishes sooner.
        /// </summary>
        public const int HandleTripDelayMilliseconds = 1000;

        /// <summary>
        /// False while a refresh runs, so the empty message does not flash before the first load; a
        /// null list also gives false.
        /// </summary>
        public bool ShowNoTripsAvailable => !IsRefreshing && (TripList != null && !TripList.Any());

        /// <summary>
        /// Starts as true, so the empty-state message stays hidden until the first
        /// RefreshActiveTrips completes.
        /// </summary>
        public bool IsRefreshing { get; private set; } = true;

        private TripGroupList tripList;

        private ShiftModel shiftModel;

        private bool busyAcceptingTrips;
        private bool busyRefusingTrips;

        /// <summary>
        /// Read by TimerTick to return false after the view disappears, which ends the device
        /// timer.
        /// </summary>
        private bool isCurrentViewModel = false;
        /// <summary>
        /// Counts timer starts, so an older timer can tell that a newer one has replaced it.
        /// </summary>
        private int timerRuns;

        public TripsViewModel(IDeviceService deviceService, ITripHandler tripHandler, IShiftHandler shiftHandler)
        {
            this.deviceService = deviceService;
            this.tripHandler = tripHandler;
            this.shiftHandler = shiftHandler;

            TripList = new TripGroupList();

            AcceptTripsCommand = new Command(async () =>
            {
                BusyAcceptingTrips = true;
                // WhenAll waits for the longer of the two tasks: a 200 ms request keeps
                // BusyAcceptingTrips true for 1000 ms, and a 3 s request keeps it true for 3 s.
                var minDelayTask = Task.Delay(HandleTripDelayMilliseconds);
                // ToList takes a snapshot, so trips added or removed while the request runs do not
                // change what is sent.
                var tripsTask = HandleTripsAsync(true, TripList.GetAllOfType<PendingTripModel>().ToList());

                await Task.WhenAll(minDelayTask, tripsTask);
                
                BusyAcceptingTrips = false;
            });

            RefuseTripsCommand = new Command(async () =>
            {
                BusyRefusingTrips = true;
                var minDelayTask = Task.Delay(HandleTripDelayMilliseconds);
                var tripsTask = HandleTripsAsync(false, TripList.GetAllOfType<PendingTripModel>().ToList());

                await Task.WhenAll(minDelayTask, tripsTask);

                BusyRefusingTrips = false;
            });

            TripDetailsCommand = new Command<TripModel>(TripDetails);

            notificationService = PlatformDependencyContainer.GetNotificationService();
        }

        /// <summary>
        /// PendingTripsCount and ShowNoTripsAvailable are computed from the list and raise no
        /// change of their own, so they are notified on every collection change.
        /// </summary>
        private void TripModels_OnCollectionChanged(object s, NotifyCollectionChangedEventArgs e)
        {
            Logger.Debug($"{nameof(TripModels_OnCollectionChanged)} {TripList?.Count}");
            NotifyPropertyChanged(nameof(TripList));
            NotifyPropertyChanged(nameof(PendingTripsCount));
            NotifyPropertyChanged(nameof(ShowNoTripsAvailable));
        }

        public TripGroupList TripList
        {
            get => tripList;
            private set => SetPropertyAndNotifyChanged(ref tripList, value);
        }

        public bool BusyAcceptingTrips
        {
            get => busyAcceptingTrips;
            set => SetPropertyAndNotifyChanged(ref busyAcceptingTrips, value);
        }

        public bool BusyRefusingTrips
        {
            get => busyRefusingTrips;
            set => SetPropertyAndNotifyChanged(ref busyRefusingTrips, value);
        }

        public ICommand AcceptTripsCommand { get; }

        public ICommand RefuseTripsCommand { get; }

        public ICommand TripDetailsCommand { get; }

        public ShiftModel ShiftModel
        {
            get => shiftModel;
            set => SetPropertyAndNotifyChanged(ref shiftModel, value);
        }

        /// <summary>
        /// Counted afresh on each read by scanning the list for pending trips.
        /// </summary>
        public int PendingTripsCount => TripList.GetAllOfType<PendingTripModel>().Count();

        /// <summary>
        /// Remaining time is truncated to whole seconds: 12.7 s left shows 12, while 0.4 s left
        /// gives 0 and the trip is treated as expired and queued for refusal.
        /// </summary>
        private bool TimerTick()
        {
            var now = DateTime.UtcNow;
            var refusedTrips = new List<PendingTripModel>();
            
            foreach (var trip in TripList.GetAllOfType<PendingTripModel>())
            {
                var seconds = (int)(trip.ExpiresAt - now).TotalSeconds;
                if (seconds > 0)
                {
                    trip.CountDownTime = seconds;
                    continue;
                }

                refusedTrips.Add(trip);
            }

            if (refusedTrips.Any())
            {
                // The refusal is not awaited, and it is marked as timer-initiated so a failure
                // shows no error toast. A trip that stays pending can be sent again on a later
                // tick, once no request is running.
                if (!IsLoading) Task.Run(() => HandleTripsAsync(false, refusedTrips, true));
            }

            // Break time only advances for a shift that has a break.
            if (ShiftModel != null && ShiftModel.HasBreak)
            {
                ShiftModel.UpdateBreakTime();
            }
            
            // The device timer repeats while this returns true, so it stops on the first tick
            // after OnViewDisappearing.
            return isCurrentViewModel;
        }

        protected async Task RefreshActiveTrips()
        {
            TripsChangedEventArgs response;
            try
            {
                // IsRefreshing has a private setter and raises no change notification itself, so
                // ShowNoTripsAvailable is notified by hand once it is false again; list changes
                // notify it through TripModels_OnCollectionChanged.
                IsRefreshing = true;

                // An exception logs the error and returns, after finally clears IsRefreshing; the
                // list is left unchanged.
                response = await tripHandler.GetActiveTrips(App.MDTClient);
            }
            catch (Exception e)
            {
                Logger.Error("Could not get active trips", e);
                return;
            }
            finally
            {
                IsRefreshing = false;
                NotifyPropertyChanged(nameof(ShowNoTripsAvailable));
            }

            if (response.HasError)
            {
                // This error message logs the user off and shows a session-expired toast; other
                // errors leave the list as it is.
                if (response.ErrorMessage == "device_not_found")
                {
                    App.LogOff();

                    ToastService.LongAlert(AppResources.SessionExpiredMessage);
                }
            }
            else if (response.NewTrips != null)
            {
                // Wrapping and sorting happen off the main thread, so the UI thread only clears
                // the list and adds the trips in order.
                var newTripModels = response.NewTrips.Select(TripModel.WrapTrip).ToList();
                newTripModels.Sort();

                deviceService.BeginInvokeOnMainThread(() =>
                {
                    TripList.Clear();

                    foreach (var newTripModel in newTripModels)
                    {
                        AddTrip(newTripModel);
                    }
                });
            }

            // Runs for both error and success responses, so the analytics event records the error
            // message, which may be null.
            EventLogger?.LogEvent("RefreshActiveTrips", "ErrorMessage", response.ErrorMessage);
        }

        protected async Task RefreshShift()
        {
            RestResponse<Shift> response;
            try
            {
                response = await shiftHandler.GetCurrentShift(App.MDTClient);
            }
            catch (Exception e)
            {
                Logger.Error("Could not get current shift", e);
                return;
            }

            if (!response.HasError)
            {
                // The shift model is built with App.ServerSyncDiff; an error response keeps the
                // previous ShiftModel.
                ShiftModel = new ShiftModel(response.Content, App.ServerSyncDiff);
            }
        }

        private void ShowHandleTripsResultToast(RestResponse<Empty> response, bool acceptTrips, int quantity, bool isTimerInitiated)
        {
            var positiveMessage = new QuantityString
            {
                OneString = acceptTrips ? AppResources.TripAcceptedMessage : AppResources.TripRefusedMessage,
                PluralString = acceptTrips ? AppResources.TripsAcceptedMessage : AppResources.TripsRefusedMessage
            };

            // A null response means the request threw; it is treated as a failure, just like an
            // error response.
            if (response != null && !response.HasError)
            {
                // The quantity picks the singular or plural text, for example one trip gives the
                // one-trip accepted message and three trips give the plural one.
                ToastService.ShortAlert(positiveMessage.GetStringForQuantity(quantity));
            }
            else if (!isTimerInitiated)
            {
                ToastService.ShortAlert(AppResources.ExceptionDefault);
            }
        }

        /// <summary>
        /// Null items and items with a status that TripStatus does not name are ignored.
        /// </summary>
        public void TripDetails(TripModel item)
        {
            if (item == null || !Enum.IsDefined(typeof(TripStatus), item.TripStatus))
            {
                return;
            }

            // The detail page gets the handler's trip found by order number, not the tapped model
            // itself.
            var trip = tripHandler.FindTrip(item.OrderNumber);

            NavigationService.NavigateTo<TripDetailViewModel>(trip);
        }

        public async Task HandleTripsAsync(bool acceptTrips, List<PendingTripModel> trips, bool isTimerInitiated = false)
        {
            IsLoading = true;

            // A null trip list gives a null array, so both null and empty input reset IsLoading
            // and return without a request.
            int[] orderNumbers = trips?
                                            .Select(it => it.OrderNumber)?
                                            .ToArray();

            if (orderNumbers == null || !orderNumbers.Any())
            {
                IsLoading = false;
                return;
            }

            RestResponse<Empty> response = null;
            try
            {
                if (acceptTrips)
                {
                    response = await tripHandler.AcceptTrips(App.MDTClient, orderNumbers);
                }
                else
                {
                    response = await tripHandler.RefuseTrips(App.MDTClient, orderNumbers);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Could not handle trip", e);
            }

            // The result toast is shown before the null check, so a thrown request still shows the
            // default error toast unless the timer started it.
            ShowHandleTripsResultToast(response, acceptTrips, orderNumbers.Length, isTimerInitiated);

            IsLoading = false;
            
            // With no response there is no error message to log, so no analytics event is sent.
            if(response == null)
            {
                return;
            }

            LogHandledTripEvents(trips, acceptTrips, response.ErrorMessage);
        }

        private void LogHandledTripEvents(IEnumerable<PendingTripModel> trips, bool acceptTrips, string errorMessage)
        {
            // Trip ids and order numbers are joined in the same order, so matching positions in
            // the two strings refer to the same trip.
            var tripIds = string.Join(", ", trips.Select(it => it.TripId));
            var orderNumbers = string.Join(", ", trips.Select(it => it.OrderNumber));
            var parameters = new Dictionary<string, object>
            {
                {"TripIds", tripIds},
                { "OrderNumbers", orderNumbers },
                { "ErrorMessage", errorMessage }
            };

            var eventName = acceptTrips ? "AcceptTripsAsync" : "RefuseTripsAsync";
            EventLogger?.LogEvent(eventName, parameters);
        }

        private void TripHandler_TripChanged(object sender, TripChangedEventArgs e)
        {
            var trip = e.Trip;
            // Wrapped on the event's thread; only the list changes run on the main thread.
            var tripModel = TripModel.WrapTrip(trip);

            deviceService.BeginInvokeOnMainThread(() =>
            {
                switch (e.ChangeEventType)
                {
                    case TripChangedEventArgs.TripChangeEventType.Add:
                        Logger.Debug($"{e.ChangeEventType} {tripModel}");
                        AddTrip(tripModel);
                        break;

                    case TripChangedEventArgs.TripChangeEventType.Update:
                        Logger.Debug($"{e.ChangeEventType} {tripModel}");
                        if (TripList.Contains(tripModel))
                        {
                            UpdateTrip(tripModel);
                        }
                        else
                        {
                            // If we recieve an update event but the item doesnt exist we add it
                            AddTrip(tripModel);
                        }

                        break;

                    case TripChangedEventArgs.TripChangeEventType.Delete:
                        Logger.Debug($"{e.ChangeEventType} {tripModel}");
                        if (TripList.Contains(tripModel))
                        {
                            DeleteTrip(tripModel);
                        }
                        break;
                }

                // Re-sorts the whole list after every change, including a Delete for a trip that
                // was not in the list.
                TripList.SortAll();
            });
        }

        private void ShiftHandler_ShiftChanged(object sender, ShiftChangedEventArgs e)
        {
            // A null shift clears ShiftModel, for example when no shift is current.
            if (e.Shift == null)
            {
                ShiftModel = null;
                return;
            }

            // An existing model is updated in place, keeping the object the view is bound to.
            if (ShiftModel != null)
            {
                ShiftModel.Shift = e.Shift;
            }
            else
            {
                ShiftModel = new ShiftModel(e.Shift, App.ServerSyncDiff);
            }
        }

        private void AddTrip(TripModel tripModel)
        {
            Logger.Debug($"{nameof(AddTrip)} {tripModel}");
            TripList.Add(tripModel);
        }

        private void UpdateTrip(TripModel tripModel)
        {
            Logger.Debug($"{nameof(UpdateTrip)} {tripModel}");
            TripList.Update(tripModel);
        }


        private void DeleteTrip(TripModel tripModel)
        {
            Logger.Debug($"{nameof(DeleteTrip)} {tripModel}");
            TripList.Remove(tripModel);
        }

        public override void OnViewAppearing()
        {
            isCurrentViewModel = true;
            // Not awaited: trips load first and then the shift, while the rest of this method
            // returns at once.
            Task.Run(async () =>
            {
                await RefreshActiveTrips();
                await RefreshShift();
            });

            tripHandler.TripChanged += TripHandler_TripChanged;
            shiftHandler.ShiftChanged += ShiftHandler_ShiftChanged;

            TripList.CollectionChanged += TripModels_OnCollectionChanged;

            // The timer keeps itself alive through TimerTick's return value, which becomes false
            // after OnViewDisappearing, or once a later appearing has started its own timer.
            var timerRun = ++timerRuns;
            // Each appearing captures its own run number: after a second appearing timerRuns is 2,
            // so the first timer's check 1 == 2 fails and it stops, and TimerTick is not called
            // for it.
            deviceService?.StartTimer(TimeSpan.FromSeconds(1), () => timerRun == timerRuns && TimerTick());

            // Clears the pending-trip fetch notifications, because the trips screen is now showing
            // them.
            notificationService?.ClearNotifications(Notifications.NotificationDataKeys.FetchAction, TripHandler.PendingUri);

            base.OnViewAppearing();
        }

        public override void OnViewDisappearing()
        {
            // The event subscriptions are removed here, while the timer itself only stops once its
            // next tick sees this flag.
            isCurrentViewModel = false;
            tripHandler.TripChanged -= TripHandler_TripChanged;
            shiftHandler.ShiftChanged -= ShiftHandler_ShiftChanged;

            TripList.CollectionChanged -= TripModels_OnCollectionChanged;

            base.OnViewDisappearing();
        }
    }
}
