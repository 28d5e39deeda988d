/*
 * Keeps the order list. RegisterOrder stamps the creator, a day id and the creation time, then
 * hands off to _AddOrderSkipRegister, which fills in a missing serial number and creator before
 * adding the order. Each add or removal is mirrored into PersistentPageTable under "orders." plus
 * the order's FixedUniqueId. The same change is forwarded through OrdersChanged, except while
 * confidential data is being wiped. The serial counter is saved and restored through snapshot
 * events, so numbering resumes after a restore.
 */
using Prism.Events;

using Ralvirix.Environment;
using Ralvirix.Environment.DotNetExtensions;
using Ralvirix.Environment.Events;
using Ralvirix.Models.IO;
using Ralvirix.Models.IO.Events;
using Ralvirix.Models.Orders;
using Ralvirix.Services.User;

using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Ralvirix.Services.Orders
{
    public class OrderService : IOrderService
    {
        protected ObservableCollection<OrderBase> _Orders = new ObservableCollection<OrderBase>( );
        protected IUserService _UserService;
        public OrderService( IEventAggregator eventAggregator, IUserService userService )
        {
            _UserService = userService;

            Orders = new ReadOnlyObservableCollection<OrderBase>( _Orders );
            
            // Runs on every collection change, including the clear during a wipe, so page table
            // entries follow the list even when OrdersChanged is held back.
            _Orders.CollectionChanged += 
                ( s, a ) =>
                    {
                        a.ForEachOldAndNew<OrderBase>( 
                            pOld => PersistentPageTable.Instance.Disband( "orders." + pOld.FixedUniqueId, pOld ),
                            pNew => PersistentPageTable.Instance.Establish( "orders." + pNew.FixedUniqueId, pNew ) );

                        if( ! _ObliteratingData )
                            OrdersChanged?.Invoke( a );
                    };

            eventAggregator.GetEvent<ObliterateConfidentialData>( ).Subscribe( OnObliterateConfidentialData );
            eventAggregator.GetEvent<CreateSnapshotEvent>( ).Subscribe( OnCreateSnapshot );
            eventAggregator.GetEvent<RestoreFromSnapshotEvent>( ).Subscribe( OnRestoreFromSnapshot );
        }
        
        /// <summary>
        /// Stores the live counter object so that a later restore resumes numbering from it.
        /// </summary>
        private void OnCreateSnapshot( SnapshotBundle obj )
        {
            obj.Add( SNAPSHOT_KEY_SERIAL_DATA, _SerialGenerationData );
        }

        private void OnRestoreFromSnapshot( SnapshotBundle obj )
        {
            try
            {
                obj.Require( "SnapshotBundle" );
                
                // Replaces the counter object as a whole. If the lookup throws, the catch reports
                // the error and the current counter stays in use.
                _SerialGenerationData = obj.Get<SerialGenerationData>( SNAPSHOT_KEY_SERIAL_DATA );
            }
            catch( Exception ex )
            {
                ex.DealMessageError( );
            }
        }

        protected bool _ObliteratingData;
        protected virtual void OnObliterateConfidentialData( )
        {
            // The flag brackets the clear so that OrdersChanged subscribers get no notification
            // for the wipe, while the page table handlers still run.
            _ObliteratingData = true;
            _Orders.ClearNotifying( );
            _ObliteratingData = false;
        }
        
        protected const string SNAPSHOT_KEY = "OrderService";
        protected const string SNAPSHOT_KEY_SERIAL_DATA = "SerialGenerationData";

        public ReadOnlyObservableCollection<OrderBase> Orders { get; }

        public void RegisterOrder( OrderBase p )
        {
            // Unlike _AddOrderSkipRegister, this overwrites any existing values rather than only
            // filling blanks.
            p.CreatorUniqueId = _UserService.AuthenticationInfo.CustomerNumber;
            p.DayUniqueId     = GenerateDayUniqueId( );
            p.CreationTime    = DateTime.Now;
            
            p.IsDirty = true;
            
            _AddOrderSkipRegister( p );
        }

        public void RemoveOrder( OrderBase p )
        {
            _Orders.Remove( p );
        }

        [DataContract]
        public class SerialGenerationData
        {
            [DataMember( Name = "last-generated-date" )] public DateTime LastGeneratedDate;
            /// <summary>
            /// Starts at -1 so the first generated serial is "000".
            /// </summary>
            [DataMember( Name = "serial-counter" )] public int     SerialCounter = -1;
        }

        protected static readonly DateTime _IdStartDate = new DateTime( 2020, 10, 1 );
        
        #region Serial Generation
      
        public void _AddOrderSkipRegister( OrderBase p )
        {
            // An order that already has a serial number or creator keeps it and is added
            // unchanged.
            if( p.SerialNumber == null )
            {
                p.SerialNumber = GenerateSerialNumber( );
                p.IsDirty      = true;
            }

            if( p.Creator == null )
            {
                p.Creator = _UserService.CustomerInfo;
                p.IsDirty = true;
            }
            
            _Orders.Add( p );
        }

        private int _CollisionAvoidance = -1;
        protected string GenerateDayUniqueId( )
        {
            // Takes whole seconds since _IdStartDate, keeps the last five digits, and prefixes a
            // two-digit counter that cycles from 0 to 99. For example, 1,234,567 seconds becomes
            // 34567, and on the first call the result is "0034567". The time is local.
            long timeSpan = ( DateTime.Now - _IdStartDate ).Ticks;

            timeSpan /= TimeSpan.TicksPerSecond;
            timeSpan %= 100000;

            _CollisionAvoidance = ( _CollisionAvoidance + 1 ) % 100;
            return $"{_CollisionAvoidance:d2}{timeSpan:d5}";
        }

        protected SerialGenerationData _SerialGenerationData = new SerialGenerationData( );
        
        protected string GenerateSerialNumber( )
        {
            // Wraps from 999 back to 0, so "999" is followed by "000" and serials repeat every
            // 1000 orders.
            _SerialGenerationData.SerialCounter = ( _SerialGenerationData.SerialCounter + 1 ) % 1000;

            return $"{_SerialGenerationData.SerialCounter:d3}";
        }

        public event Action<NotifyCollectionChangedEventArgs> OrdersChanged;

        #endregion
    }
}
