/*
 * Auto-firing weapon with fractional ammo. On each unpaused frame it regenerates ammo; while fire
 * is held, it spawns a projectile from the muzzle once the cooldown has passed and at least one
 * whole round is available. Ammo is stored as a float that refills at _ammoPerSecond times a
 * runtime multiplier. The whole-number part is what can be fired and what AmmoChanged reports,
 * while Ammo01Changed carries the fill fraction on every regen frame. Shots aim toward the cursor
 * in world space; with auto-aim held, they aim at an enemy near the cursor, or else at the enemy
 * nearest the muzzle.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Jam.ItGrows
{
    public sealed class WeaponController : MonoBehaviour
    {
        /// <summary>
        /// Carries whole rounds and max; raised only when the whole count changes or on a forced
        /// update (startup, refill, max change, each shot).
        /// </summary>
        public event Action<int, int> AmmoChanged;
        /// <summary>
        /// Carries the fill fraction clamped to 0..1 plus max; it is also raised on every
        /// regenerating frame, so a bar can fill smoothly.
        /// </summary>
        public event Action<float, int> Ammo01Changed;

        [Header("Auto Aim")]
        [Min(0f)]
        [SerializeField] private float _autoAimRadius = 12f;

        [Header("Refs")]
        [SerializeField] private WeaponInput _input;
        [SerializeField] private Transform _muzzle;
        [SerializeField] private Projectile _projectilePrefab;
        [SerializeField] private Camera _camera;

        [Header("Tuning")]
        [Min(0.01f)]
        [SerializeField] private float _fireCooldown = 0.2f;
        [Min(1)]
        [SerializeField] private int _maxAmmo = 3;
        [Min(0f)]
        [SerializeField] private float _ammoPerSecond = 0.5f;

        [Header("Rules")]
        [SerializeField] private bool _blockFireOverUi = true;

        /// <summary>
        /// Scaled Time.time before which TryFire refuses to shoot.
        /// </summary>
        private float _nextFireTime;
        /// <summary>
        /// Current ammo including partial regeneration, kept between 0 and _maxAmmo.
        /// </summary>
        private float _ammoFloat;
        /// <summary>
        /// Whole-round count last announced, used to suppress repeat AmmoChanged events.
        /// </summary>
        private int _lastAmmoInt;

        // Runtime-модификатор регена (progression unlocks). 1 = дефолт, 0 = регена нет.
        private float _regenMultiplier = 1f;

        /// <summary>
        /// Falls back to the main camera, clamps max ammo to at least 1 in case the serialized
        /// value bypassed the inspector limit, and starts full.
        /// </summary>
        private void Awake()
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }

            _maxAmmo = Mathf.Max(1, _maxAmmo);
            _ammoFloat = _maxAmmo;
            _lastAmmoInt = GetAmmoInt();

            RaiseAmmoEvents(force: true);
        }

        private void Update()
        {
            // A pause freezes both regeneration and firing.
            if (Time.timeScale <= 0f)
            {
                return;
            }

            // Regen runs first, so a round completed this frame can be fired this frame.
            RechargeAmmo();

            if (!CanAutoFire())
            {
                return;
            }

            TryFire();
        }

        /// <summary>
        /// Negative values clamp to 0, which stops regeneration entirely in RechargeAmmo.
        /// </summary>
        public void SetRegenMultiplier(float multiplier)
        {
            _regenMultiplier = Mathf.Max(0f, multiplier);
        }

        /// <summary>
        /// Without refill, current ammo is clamped into the new range: 2.7 rounds with a new max of
        /// 2 becomes 2.
        /// </summary>
        public void SetMaxAmmo(int maxAmmo, bool refill = true)
        {
            _maxAmmo = Mathf.Max(1, maxAmmo);

            if (refill)
            {
                _ammoFloat = _maxAmmo;
            }
            else
            {
                _ammoFloat = Mathf.Clamp(_ammoFloat, 0f, _maxAmmo);
            }

            RaiseAmmoEvents(force: true);
        }

        public void RefillAmmo()
        {
            _ammoFloat = _maxAmmo;
            RaiseAmmoEvents(force: true);
        }

        private bool CanAutoFire()
        {
            if (_input == null || !_input.IsFireHeld)
            {
                return false;
            }

            if (_projectilePrefab == null || _muzzle == null || _camera == null)
            {
                return false;
            }

            if (_blockFireOverUi && IsPointerOverUi())
            {
                return false;
            }

            return true;
        }

        private static bool IsPointerOverUi()
        {
            // New Input System compatible: EventSystem.IsPointerOverGameObject()
            var eventSystem = EventSystem.current;
            return eventSystem != null && eventSystem.IsPointerOverGameObject();
        }

        private void RechargeAmmo()
        {
            // At full ammo no event is raised, so Ammo01Changed stays quiet until a shot is fired.
            if (_ammoFloat >= _maxAmmo)
            {
                return;
            }

            var ammoPerSecond = _ammoPerSecond * _regenMultiplier;
            if (ammoPerSecond <= 0f)
            {
                return;
            }

            // At 0.5 per second with multiplier 1, an empty weapon needs 2 seconds to regain one
            // whole round.
            _ammoFloat = Mathf.Min(_maxAmmo, _ammoFloat + ammoPerSecond * Time.deltaTime);
            RaiseAmmoEvents(force: false);
        }

        private int GetAmmoInt()
        {
            return Mathf.FloorToInt(_ammoFloat);
        }

        private void RaiseAmmoEvents(bool force)
        {
            var ammoInt = GetAmmoInt();

            // Same whole count on an unforced update: only the fraction event fires.
            if (!force && ammoInt == _lastAmmoInt)
            {
                Ammo01Changed?.Invoke(GetAmmo01(), _maxAmmo);
                return;
            }

            _lastAmmoInt = ammoInt;

            AmmoChanged?.Invoke(_lastAmmoInt, _maxAmmo);
            Ammo01Changed?.Invoke(GetAmmo01(), _maxAmmo);
        }

        private float GetAmmo01()
        {
            if (_maxAmmo <= 0)
            {
                return 0f;
            }

            return Mathf.Clamp01(_ammoFloat / _maxAmmo);
        }

        private void TryFire()
        {
            if (Time.time < _nextFireTime)
            {
                return;
            }

            // Only whole rounds can be fired: 0.9 ammo cannot shoot.
            if (GetAmmoInt() <= 0)
            {
                return;
            }

            // Subtracting exactly 1 keeps partial progress: 2.4 becomes 1.4.
            _ammoFloat = Mathf.Max(0f, _ammoFloat - 1f);
            RaiseAmmoEvents(force: true);

            var direction = GetFireDirection();

            // The prefab spawns with identity rotation; its travel direction comes only from Init.
            var projectile = Instantiate(_projectilePrefab, _muzzle.position, Quaternion.identity);
            projectile.Init(direction);

            // The cooldown counts from the shot, in scaled time.
            _nextFireTime = Time.time + _fireCooldown;
        }

        private Vector2 GetFireDirection()
        {
            // A near-zero auto-aim result (no target, or a target on the muzzle) falls back to the
            // cursor direction.
            if (_input != null && _input.IsAutoAimHeld)
            {
                var autoAimDirection = GetAutoAimDirection();

                if (autoAimDirection.sqrMagnitude > 0.0001f)
                {
                    return autoAimDirection;
                }
            }

            return GetAimDirectionToCursor();
        }

        private Vector2 GetAutoAimDirection()
        {
            var origin = (Vector2)_muzzle.position;

            // Если рядом с курсором есть враг — цель именно он.
            var nearestToCursor = FindClosestToPoint(GetCursorWorld(), _autoAimRadius);
            if (nearestToCursor != null)
            {
                var deltaToCursorTarget = (Vector2)nearestToCursor.position - origin;

                // A cursor target sitting on the muzzle yields zero, without trying the enemy
                // nearest the muzzle.
                if (deltaToCursorTarget.sqrMagnitude <= 0.0001f)
                {
                    return Vector2.zero;
                }

                return deltaToCursorTarget.normalized;
            }

            // Otherwise use the enemy nearest the muzzle; _autoAimRadius does not limit this
            // search.
            var nearestEnemy = EnemyLocator.FindClosest(origin);

            if (nearestEnemy == null)
            {
                return Vector2.zero;
            }

            var delta = (Vector2)nearestEnemy.position - origin;

            if (delta.sqrMagnitude <= 0.0001f)
            {
                return Vector2.zero;
            }

            return delta.normalized;
        }

        /// <summary>
        /// Scans the locator snapshot, skipping null or destroyed entries, and keeps the strictly
        /// closest enemy within the radius, so on a tie the earlier one wins. Squared distances
        /// avoid square roots: a radius of 12 compares against 144.
        /// </summary>
        private static Transform FindClosestToPoint(Vector2 point, float radius)
        {
            var enemies = EnemyLocator.Snapshot();
            if (enemies == null || enemies.Count == 0)
            {
                return null;
            }

            Transform closest = null;
            var bestSqrDistance = float.PositiveInfinity;
            var maxSqrDistance = radius <= 0f ? float.PositiveInfinity : radius * radius;

            for (var i = 0; i < enemies.Count; i++)
            {
                var enemy = enemies[i];
                if (enemy == null)
                {
                    continue;
                }

                var sqrDistance = ((Vector2)enemy.position - point).sqrMagnitude;

                if (sqrDistance > maxSqrDistance)
                {
                    continue;
                }

                if (sqrDistance >= bestSqrDistance)
                {
                    continue;
                }

                bestSqrDistance = sqrDistance;
                closest = enemy;
            }

            return closest;
        }

        private Vector2 GetAimDirectionToCursor()
        {
            var origin = (Vector2)_muzzle.position;
            var cursorWorld = GetCursorWorld();

            var delta = cursorWorld - origin;

            if (delta.sqrMagnitude <= 0.0001f)
            {
                // Фолбэк: если курсор прямо на пушке — стреляем вверх.
                return Vector2.up;
            }

            return delta.normalized;
        }

        private Vector2 GetCursorWorld()
        {
            var screenPos = _input != null ? _input.AimScreenPosition : Vector2.zero;

            // Using the negated camera z as depth projects the screen point onto the z = 0 plane:
            // a camera at z = -10 gives depth 10. Without input, screen position (0,0) is used.
            // Firing is blocked without a camera, so _camera is set whenever this runs from
            // TryFire.
            return (Vector2)_camera.ScreenToWorldPoint(
                new Vector3(screenPos.x, screenPos.y, -_camera.transform.position.z));
        }
    }
}
