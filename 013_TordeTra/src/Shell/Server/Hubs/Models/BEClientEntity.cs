/*
 * Tracks one back-end connection and the front-end clients attached to it. Front-end clients sit
 * either in a connected set, capped by _maxConnections, or in a waiting queue, and -1 means no
 * cap. Registering a front end admits or queues it. When a connected front end leaves, the oldest
 * waiting one takes its slot, and changing the cap moves clients between the two sets and tells
 * them their new state over SignalR. Every list change happens under _changesLocker.
 */
using TordeTra.Shell.Server.Hubs.Utils;
using TordeTra.Shared.Plugins.HubClients;
using Microsoft.AspNetCore.SignalR;
using System.Diagnostics.CodeAnalysis;

namespace TordeTra.Shell.Server.Hubs.Models;
/// <summary>
/// BackEnd connection state
/// </summary>
internal class BEClientEntity {
    public string BEConnectionId { get; set; }

    /// <summary>
    /// Raising the cap admits waiting clients in arrival order until full and sends them Available.
    /// Lowering it pops the newest connected clients into the queue and sends them LimitExceed.
    /// Example: with a cap of 3 and 5 connected, the two newest move to the end of the queue,
    /// newest first.
    /// </summary>
    public async void UpdateMaxConnections(int maxConnections, IHubContext<Hub> hubContext) {
        if(_maxConnections!=maxConnections) {
            _maxConnections = maxConnections;
            // The -1 test is needed because Count is never below -1.
            if(_feClientsConnected.Count < _maxConnections || _maxConnections == -1) {
                List<string> feClientsConnIdToNotify = [];

                lock(_changesLocker) {
                    // Stops at the cap or when the queue is empty.
                    while(!(_feClientsConnected.Count >= _maxConnections && _maxConnections != -1)) {
                        if(!_feClientsWaitingToConnect.TryDequeue(out var nextClient)) { break; }
                        _feClientsConnected.Push(nextClient);
                        feClientsConnIdToNotify.Add(nextClient.ConnId);
                    }
                }

                // Sends only if someone moved, and only after the lock is released.
                if(feClientsConnIdToNotify.Count>0) {
                    await hubContext.Clients.Clients(feClientsConnIdToNotify).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.Available);
                }
            } else {
                List<string> feClientsConnIdToNotify = [];

                lock(_changesLocker) {
                    while(_feClientsConnected.Count > _maxConnections) {
                        if(!_feClientsConnected.TryPop(out var feClient)) { break; }
                        _feClientsWaitingToConnect.Enqueue(feClient);
                        feClientsConnIdToNotify.Add(feClient.ConnId);
                    }
                }

                if(feClientsConnIdToNotify.Count>0) {
                    await hubContext.Clients.Clients(feClientsConnIdToNotify).SendAsync(GlobalHubConstants.HubMethods.RECEIVE_UPDATE_BE_CONNECTION_STATE, BEClientConnectionState.LimitExceed);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the client is admitted and false when it is queued.
    /// </summary>
    public bool RegisterFEClient(string feClientConnId, string userId) {
        lock(_changesLocker) {
            FEClientInfo newFeClient = new(feClientConnId, userId);
            if(_feClientsConnected.Count < _maxConnections || _maxConnections == -1) {
                _feClientsConnected.Push(newFeClient);
                return true;
            }
            _feClientsWaitingToConnect.Enqueue(newFeClient);
            return false;
        }
    }

    /// <summary>
    /// The cap defaults to 100.
    /// </summary>
    public BEClientEntity(int maxConnections = 100) {
        _maxConnections = maxConnections;
    }

    /// <summary>
    /// Throws if a back end is already set. The collection expressions copy the connection ids, so
    /// the caller can use them after the lock is released.
    /// </summary>
    public void RegisterBEClient(string connId, out IEnumerable<string> feNotifyConnected, out IEnumerable<string> feNotifyInQueue) {
        lock(_changesLocker) {
            if(!string.IsNullOrEmpty(BEConnectionId)) {
                throw new NotSupportedException("BackEnd with same Guid already registered!");
            }
            BEConnectionId = connId;

            feNotifyConnected = [.. _feClientsConnected.Select(c => c.ConnId)];
            feNotifyInQueue = [.. _feClientsWaitingToConnect.Select(c => c.ConnId)];
        }
    }

    /// <summary>
    /// Keeps every front-end entry and clears only BEConnectionId, so a later RegisterBEClient
    /// reports the same clients. ToList fixes the result inside the lock.
    /// </summary>
    public bool OnBEClientDisconnect([MaybeNullWhen(false)] out IEnumerable<string> feToNotify) {
        lock(_changesLocker) {
            feToNotify = _feClientsConnected.Select(c => c.ConnId);
            feToNotify = feToNotify.Concat(_feClientsWaitingToConnect.Select(c => c.ConnId)).ToList();

            BEConnectionId = null;
            return feToNotify.Any();
        }
    }

    /// <summary>
    /// Retain userId for this feConnection
    /// </summary>
    public bool OnFEClientDisconnect(string connId, out string userId, out FEClientInfo feClientInfoToNotify) {
        // Searches the connected clients first. Their freed slot goes to the head of the queue,
        // and feClientInfoToNotify stays null when nobody was waiting.
        lock(_changesLocker) {
            var qCorrectionOnDisconnect = _feClientsConnected.FirstOrDefault(x => x.ConnId == connId);
            if(qCorrectionOnDisconnect != null) {
                _feClientsConnected.Remove(qCorrectionOnDisconnect);
                userId = qCorrectionOnDisconnect.UserId;

                if(_feClientsWaitingToConnect.TryDequeue(out feClientInfoToNotify)) {
                    _feClientsConnected.Push(feClientInfoToNotify);
                }

                return true;
            }
            // A waiting client is removed without promoting anyone.
            qCorrectionOnDisconnect = _feClientsWaitingToConnect.FirstOrDefault(x => x.ConnId == connId);
            if(qCorrectionOnDisconnect != null) {
                _feClientsWaitingToConnect.Remove(qCorrectionOnDisconnect);
                userId = qCorrectionOnDisconnect.UserId;
                feClientInfoToNotify = null;
                return true;
            }
        }
        // The id is in neither set.
        userId = null;
        feClientInfoToNotify = null;
        return false;
    }

    /// <summary>
    /// Public, so code outside this class can take the same lock.
    /// </summary>
    public readonly object _changesLocker = new();

    private int _maxConnections;
    /// <summary>
    /// First in, first out: admission follows arrival order.
    /// </summary>
    private ListBasedQueue<FEClientInfo> _feClientsWaitingToConnect = [];
    /// <summary>
    /// Used as a stack, so lowering the cap evicts the most recently admitted clients first.
    /// </summary>
    private ListBasedStack<FEClientInfo> _feClientsConnected = [];
}
