// The R2S viewer's own interop module: the container's size, the frame loop that drives the .NET viewer, picking and
// node queries on the scene, and the viewer's scene objects (hotspots, hotspot groups, gradient textures).
// It works on the plain JS objects of the ThreeCS stand-in (parent, children, position, quaternion, scale, layers);
// nothing is drawn.

export function create(three) {
    let viewer = null;
    let frame = 0;
    let rendering = false;
    let renderedMeshes = new Map();
    let highlighted = null;
    // Tells the viewer whether Shift is held (area measuring starts only with Shift, see ThreeViewer.CanAreaMeasure).
    const shift = e => viewer?.invokeMethodAsync('SetShiftPressed', e.shiftKey).catch(() => {});
    document.addEventListener('keydown', shift);
    document.addEventListener('keyup', shift);

    const interop = {
        three,

        getWindowInfo(containerId) {
            const element = document.getElementById(containerId);
            const rect = element?.getBoundingClientRect() ?? { left: 0, top: 0, width: window.innerWidth, height: window.innerHeight };
            return { left: rect.left, top: rect.top, width: rect.width, height: rect.height, devicePixelRatio: window.devicePixelRatio || 1 };
        },

        initializeWebGlRenderer(containerId, settings) {
            const container = document.getElementById(containerId);
            if (!container) return;
            let canvas = container.querySelector('canvas.r2s-viewer-canvas');
            if (!canvas) {
                canvas = document.createElement('canvas');
                canvas.className = 'r2s-viewer-canvas';
                canvas.style.cssText = 'display:block;width:100%;height:100%';
                container.appendChild(canvas);
            }
            const rect = container.getBoundingClientRect(), ratio = window.devicePixelRatio || 1;
            canvas.width = Math.floor(rect.width * ratio);
            canvas.height = Math.floor(rect.height * ratio);
            canvas.style.background = settings?.backgroundColor || '';
            canvas.dataset.antialias = String(!!settings?.antialias);
            interop.canvas = canvas;
        },

        registerDotNetObjectViewer(dotNetObjectReference) {
            viewer = dotNetObjectReference;
        },

        disposeDotNetObjectViewer() {
            stop();
            viewer = null;
        },

        // Calls the viewer's RenderFrame(timestamp) once per animation frame, never two at a time.
        start() {
            if (frame) return;
            const loop = timestamp => {
                frame = requestAnimationFrame(loop);
                if (!viewer || rendering) return;
                rendering = true;
                Promise.resolve(viewer.invokeMethodAsync('RenderFrame', timestamp))
                    .catch(error => console.error(error))
                    .finally(() => rendering = false);
            };
            frame = requestAnimationFrame(loop);
        },

        dispose() {
            stop();
            viewer = null;
            renderedMeshes.clear();
            interop.canvas?.remove();
        },

        clearRenderedMeshes() {
            renderedMeshes = new Map();
        },

        // Called by each tile mesh a render reaches (see the stand-in's subscribeToOnBeforeRender).
        addRenderedMesh(tile) {
            const key = `${tile.subAssetIndex}_${tile.level}_${tile.faceNumber}_${tile.xIndex}_${tile.yIndex}`;
            renderedMeshes.set(key, tile);
        },

        getRenderedMeshes() {
            return [...renderedMeshes.values()];
        },

        setRaycasterThreshold(raycaster, threshold) {
            raycaster.threshold = threshold;
        },

        // Casts a ray from the camera through the mouse position (normalised device coordinates) and returns the value of
        // propertyName on the nearest object of the layer it hits (or on its nearest ancestor having it), or null.
        getIntersect(raycaster, scene, camera, mouseX, mouseY, layer, propertyName) {
            const ray = cameraRay(camera, mouseX, mouseY);
            if (!ray || !scene) return null;
            const threshold = raycaster?.threshold ?? 0;
            const bit = 1 << layer;
            let best = null;
            traverse(scene, item => {
                if (item === scene || !((item.layers?.mask ?? 1) & bit)) return;
                // markers that keep their size on screen are as big as a render through this camera makes them
                if (item.shouldScaleToZoom) item.onBeforeRender?.({ domElement: { height: document.getElementById(item.viewerId)?.clientHeight } }, scene, camera);
                const sphere = boundingSphere(item);
                const distance = intersectSphere(ray, sphere.center, Math.max(sphere.radius, threshold));
                if (distance === null || (best && best.distance <= distance)) return;
                const value = findProperty(item, propertyName, scene);
                if (value !== undefined && value !== null) best = { distance, value };
            });
            return best ? best.value : null;
        },

        highlightComponent(scene, uuid) {
            if (highlighted) highlighted.highlighted = false;
            highlighted = findNode(scene, node => node.uuid === uuid);
            if (highlighted) highlighted.highlighted = true;
        },

        getNodeNameById(scene, id) {
            return findNode(scene, node => node.id === id || node.userData?.id === id)?.name ?? null;
        },

        getPositionAndRadiusForNode(scene, uuid) {
            const node = findNode(scene, item => item.uuid === uuid);
            if (!node) return null;
            const sphere = subtreeSphere(node);
            return { x: sphere.center[0], y: sphere.center[1], z: sphere.center[2], radius: sphere.radius };
        },

        setNodeVisibility(scene, uuid, isVisible) {
            const node = findNode(scene, item => item.uuid === uuid);
            if (node) node.visible = isVisible;
        },

        // The viewer's scene objects, made by the name of their .NET type (TypeIdentifier).
        Object3DUpdatable(camera, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, layer, identifier) {
            return hotspot('Object3DUpdatable', arguments, { camera, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, layer, identifier });
        },

        AssetHotspot3D(fillGeometry, fillMaterial, fillHoverMaterial, borderGeometry, borderHoverGeometry, borderMaterial,
            borderHoverMaterial, iconGeometry, iconMaterial, iconHoverMaterial, camera, objectScale, position, layer, identifier) {
            return hotspot('AssetHotspot3D', arguments, {
                fillGeometry, material: fillMaterial, hoverMaterial: fillHoverMaterial, borderGeometry, borderHoverGeometry,
                borderMaterial, borderHoverMaterial, iconGeometry, iconMaterial, iconHoverMaterial,
                camera, shouldBillboard: true, shouldScaleToZoom: false, objectScale, position, layer, identifier
            });
        },

        AssetHotspot2D(fillGeometry, fillMaterial, fillHoverMaterial, hasBorder, borderGeometry, borderMaterial, hasIcon,
            iconGeometry, iconMaterial, camera, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, position, layer, identifier) {
            return hotspot('AssetHotspot2D', arguments, {
                fillGeometry, material: fillMaterial, hoverMaterial: fillHoverMaterial,
                borderGeometry: hasBorder ? borderGeometry : null, borderMaterial: hasBorder ? borderMaterial : null,
                iconGeometry: hasIcon ? iconGeometry : null, iconMaterial: hasIcon ? iconMaterial : null,
                camera, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, position, layer, identifier
            });
        },

        TagHotspot3D(fillGeometry, fillMaterial, fillHoverMaterial, fillSelectedMaterial, hasIcon, iconGeometry, iconMaterial,
            hasBadge, badgeBorderGeometry, badgeFillGeometry, badgeBorderMaterial, badgeFillMaterial, badgeText, badgeFontColour,
            badgeFontSize, camera, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, position, layer, identifier) {
            return hotspot('TagHotspot3D', arguments, {
                fillGeometry, material: fillMaterial, hoverMaterial: fillHoverMaterial, selectedMaterial: fillSelectedMaterial,
                iconGeometry: hasIcon ? iconGeometry : null, iconMaterial: hasIcon ? iconMaterial : null,
                badge: hasBadge ? { borderGeometry: badgeBorderGeometry, fillGeometry: badgeFillGeometry, borderMaterial: badgeBorderMaterial,
                    fillMaterial: badgeFillMaterial, text: badgeText, fontColour: badgeFontColour, fontSize: badgeFontSize } : null,
                camera, shouldBillboard, shouldScaleToZoom, objectScale, viewerId, position, layer, identifier
            });
        },

        HotspotGroup(fillGeometry, fillMaterial, borderGeometry, borderMaterial, camera, objectScale, viewerId, position, count,
            fontSize, colour, layer, identifier) {
            return hotspot('HotspotGroup', arguments, {
                fillGeometry, material: fillMaterial, borderGeometry, borderMaterial, camera, shouldBillboard: true,
                shouldScaleToZoom: true, objectScale, viewerId, position, label: { text: String(count), fontSize, colour }, layer, identifier
            });
        },

        // A square canvas holding a radial gradient from the centre outwards; colorStops are { offset, color }.
        RadialGradientTexture([size, colorStops]) {
            const texture = three.create('RadialGradientTexture', uuid(), [size, colorStops]);
            const canvas = document.createElement('canvas');
            canvas.width = canvas.height = size;
            const context = canvas.getContext('2d');
            if (context) {
                const gradient = context.createRadialGradient(size / 2, size / 2, 0, size / 2, size / 2, size / 2);
                for (const stop of colorStops ?? []) gradient.addColorStop(stop.offset, stop.color);
                context.fillStyle = gradient;
                context.fillRect(0, 0, size, size);
            }
            texture.image = canvas;
            texture.dispose = () => { texture.image = null; texture.disposed = true; };
            return texture;
        }
    };

    function stop() {
        if (frame) cancelAnimationFrame(frame);
        frame = 0;
    }

    // A hotspot object: placed, in its layer, tagged with its pointer identifier, and with the states the viewer switches.
    function hotspot(type, args, options) {
        const item = three.create(type, uuid(), [...args]);
        Object.assign(item, options);
        if (options.position) item.position = { x: options.position.x, y: options.position.y, z: options.position.z };
        item.layers = { mask: (1 << options.layer) >>> 0 };
        item.pointerInteractiveIdentifier = options.identifier;
        item.hitRadius = Math.max(geometryRadius(options.fillGeometry), geometryRadius(options.borderGeometry));
        setUniformScale(item, options.shouldScaleToZoom ? options.objectScale : 1 / (options.objectScale || 1));
        item.hovered = false;
        item.selected = false;
        const showState = () => item.material = item.selected && item.selectedMaterial ? item.selectedMaterial
            : item.hovered && item.hoverMaterial ? item.hoverMaterial : options.material;
        item.onEnter = () => { item.hovered = true; showState(); };
        item.onExit = () => { item.hovered = false; showState(); };
        item.onClick = () => { item.selected = true; showState(); };
        item.clearSelected = () => { item.selected = false; showState(); };
        item.dispose = () => {
            if (item.parent) {
                const index = item.parent.children.indexOf(item);
                if (index >= 0) item.parent.children.splice(index, 1);
                item.parent = null;
            }
            item.disposed = true;
        };
        // Markers that keep their size on screen: one geometry unit is objectScale pixels whatever the zoom and distance.
        item.onBeforeRender = (renderer, scene, camera) => {
            if (!item.shouldScaleToZoom || !camera) return;
            const height = (renderer?.domElement?.height ?? 0) / (renderer?.pixelRatio ?? 1);
            if (height > 0) setUniformScale(item, item.objectScale * worldUnitsPerPixel(camera, item, height));
        };
        return item;
    }

    return interop;
}

function uuid() {
    return crypto.randomUUID?.() ?? `${Date.now().toString(16)}-${Math.random().toString(16).slice(2)}`;
}

function setUniformScale(item, scale) {
    item.scale = { x: scale, y: scale, z: scale };
}

function traverse(item, visit) {
    if (!item || item.visible === false) return;
    visit(item);
    for (const child of item.children ?? []) traverse(child, visit);
}

function findNode(root, predicate) {
    if (!root) return null;
    if (predicate(root)) return root;
    for (const child of root.children ?? []) {
        const found = findNode(child, predicate);
        if (found) return found;
    }
    return null;
}

function findProperty(item, propertyName, root) {
    for (let current = item; current; current = current === root ? null : current.parent) {
        const value = current[propertyName] ?? current.userData?.[propertyName];
        if (value !== undefined && value !== null) return value;
    }
    return undefined;
}

// Matrices are 16 numbers in three.js' column-major order.
function compose(position, quaternion, scale) {
    const { x, y, z, w } = quaternion ?? { x: 0, y: 0, z: 0, w: 1 };
    const sx = scale?.x ?? 1, sy = scale?.y ?? 1, sz = scale?.z ?? 1;
    const x2 = x + x, y2 = y + y, z2 = z + z;
    const xx = x * x2, xy = x * y2, xz = x * z2, yy = y * y2, yz = y * z2, zz = z * z2, wx = w * x2, wy = w * y2, wz = w * z2;
    return [
        (1 - (yy + zz)) * sx, (xy + wz) * sx, (xz - wy) * sx, 0,
        (xy - wz) * sy, (1 - (xx + zz)) * sy, (yz + wx) * sy, 0,
        (xz + wy) * sz, (yz - wx) * sz, (1 - (xx + yy)) * sz, 0,
        position?.x ?? 0, position?.y ?? 0, position?.z ?? 0, 1
    ];
}

function multiply(a, b) {
    const result = new Array(16).fill(0);
    for (let column = 0; column < 4; column++) {
        for (let row = 0; row < 4; row++) {
            let sum = 0;
            for (let k = 0; k < 4; k++) sum += a[k * 4 + row] * b[column * 4 + k];
            result[column * 4 + row] = sum;
        }
    }
    return result;
}

function worldMatrix(item) {
    const local = compose(item.position, item.quaternion, item.scale);
    return item.parent ? multiply(worldMatrix(item.parent), local) : local;
}

function transformPoint(m, p) {
    const w = m[3] * p[0] + m[7] * p[1] + m[11] * p[2] + m[15] || 1;
    return [
        (m[0] * p[0] + m[4] * p[1] + m[8] * p[2] + m[12]) / w,
        (m[1] * p[0] + m[5] * p[1] + m[9] * p[2] + m[13]) / w,
        (m[2] * p[0] + m[6] * p[1] + m[10] * p[2] + m[14]) / w
    ];
}

function maxScale(m) {
    return Math.max(Math.hypot(m[0], m[1], m[2]), Math.hypot(m[4], m[5], m[6]), Math.hypot(m[8], m[9], m[10]));
}

function subtract(a, b) { return [a[0] - b[0], a[1] - b[1], a[2] - b[2]]; }
function dot(a, b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
function length(a) { return Math.hypot(a[0], a[1], a[2]); }
function normalise(a) { const l = length(a) || 1; return [a[0] / l, a[1] / l, a[2] / l]; }

// The radius of the sphere round a geometry, from the sizes it was made with.
function geometryRadius(geometry) {
    const a = geometry?.args ?? [];
    switch (geometry?.type) {
        case 'CircleGeometry':
        case 'SphereGeometry':
            return a[0] ?? 1;
        case 'RingGeometry':
            return a[1] ?? 1;
        case 'PlaneGeometry':
            return Math.hypot(a[0] ?? 1, a[1] ?? 1) / 2;
        case 'BoxGeometry':
            return Math.hypot(a[0] ?? 1, a[1] ?? 1, a[2] ?? 1) / 2;
        case 'ConeGeometry':
            return Math.hypot(a[0] ?? 1, (a[1] ?? 1) / 2);
        case 'CylinderGeometry':
            return Math.hypot(Math.max(a[0] ?? 1, a[1] ?? 1), (a[2] ?? 1) / 2);
        default:
            return 0;
    }
}

function boundingSphere(item) {
    const m = worldMatrix(item);
    const local = item.hitRadius ?? geometryRadius(item.geometry ?? item.args?.[0]);
    return { center: transformPoint(m, [0, 0, 0]), radius: local * maxScale(m) };
}

function subtreeSphere(node) {
    const own = boundingSphere(node);
    let radius = own.radius;
    traverse(node, item => {
        if (item === node) return;
        const sphere = boundingSphere(item);
        radius = Math.max(radius, length(subtract(sphere.center, own.center)) + sphere.radius);
    });
    return { center: own.center, radius };
}

// Distance along the ray to where it enters a sphere it passes through (or leaves it, when it starts inside), or null.
function intersectSphere(ray, center, radius) {
    const toCenter = subtract(center, ray.origin);
    const along = dot(toCenter, ray.direction);
    const squared = dot(toCenter, toCenter) - along * along;
    if (squared > radius * radius) return null;
    const half = Math.sqrt(radius * radius - squared);
    return along + half < 0 ? null : along - half < 0 ? along + half : along - half;
}

function projectionMatrix(camera) {
    if (Array.isArray(camera.projectionMatrix)) return camera.projectionMatrix;
    const a = camera.args ?? [], zoom = camera.zoom ?? 1;
    if (a.length >= 6) {
        const f = camera.frustum ?? { left: a[0], right: a[1], top: a[2], bottom: a[3] };
        const near = a[4], far = camera.far ?? a[5];
        const dx = (f.right - f.left) / (2 * zoom), dy = (f.top - f.bottom) / (2 * zoom);
        const cx = (f.right + f.left) / 2, cy = (f.top + f.bottom) / 2;
        const w = 1 / (2 * dx), h = 1 / (2 * dy), p = 1 / (far - near);
        return [2 * w, 0, 0, 0, 0, 2 * h, 0, 0, 0, 0, -2 * p, 0, -2 * cx * w, -2 * cy * h, -(far + near) * p, 1];
    }
    const fov = a[0] ?? 50, aspect = camera.aspect ?? a[1] ?? 1, near = camera.near ?? a[2] ?? 0.1, far = camera.far ?? a[3] ?? 2000;
    const top = near * Math.tan(Math.PI / 360 * fov) / zoom, height = 2 * top, width = aspect * height;
    return [2 * near / width, 0, 0, 0, 0, 2 * near / height, 0, 0, 0, 0, -(far + near) / (far - near), -1, 0, 0, -2 * far * near / (far - near), 0];
}

function invert(m) {
    const inv = new Array(16);
    inv[0] = m[5] * m[10] * m[15] - m[5] * m[11] * m[14] - m[9] * m[6] * m[15] + m[9] * m[7] * m[14] + m[13] * m[6] * m[11] - m[13] * m[7] * m[10];
    inv[4] = -m[4] * m[10] * m[15] + m[4] * m[11] * m[14] + m[8] * m[6] * m[15] - m[8] * m[7] * m[14] - m[12] * m[6] * m[11] + m[12] * m[7] * m[10];
    inv[8] = m[4] * m[9] * m[15] - m[4] * m[11] * m[13] - m[8] * m[5] * m[15] + m[8] * m[7] * m[13] + m[12] * m[5] * m[11] - m[12] * m[7] * m[9];
    inv[12] = -m[4] * m[9] * m[14] + m[4] * m[10] * m[13] + m[8] * m[5] * m[14] - m[8] * m[6] * m[13] - m[12] * m[5] * m[10] + m[12] * m[6] * m[9];
    inv[1] = -m[1] * m[10] * m[15] + m[1] * m[11] * m[14] + m[9] * m[2] * m[15] - m[9] * m[3] * m[14] - m[13] * m[2] * m[11] + m[13] * m[3] * m[10];
    inv[5] = m[0] * m[10] * m[15] - m[0] * m[11] * m[14] - m[8] * m[2] * m[15] + m[8] * m[3] * m[14] + m[12] * m[2] * m[11] - m[12] * m[3] * m[10];
    inv[9] = -m[0] * m[9] * m[15] + m[0] * m[11] * m[13] + m[8] * m[1] * m[15] - m[8] * m[3] * m[13] - m[12] * m[1] * m[11] + m[12] * m[3] * m[9];
    inv[13] = m[0] * m[9] * m[14] - m[0] * m[10] * m[13] - m[8] * m[1] * m[14] + m[8] * m[2] * m[13] + m[12] * m[1] * m[10] - m[12] * m[2] * m[9];
    inv[2] = m[1] * m[6] * m[15] - m[1] * m[7] * m[14] - m[5] * m[2] * m[15] + m[5] * m[3] * m[14] + m[13] * m[2] * m[7] - m[13] * m[3] * m[6];
    inv[6] = -m[0] * m[6] * m[15] + m[0] * m[7] * m[14] + m[4] * m[2] * m[15] - m[4] * m[3] * m[14] - m[12] * m[2] * m[7] + m[12] * m[3] * m[6];
    inv[10] = m[0] * m[5] * m[15] - m[0] * m[7] * m[13] - m[4] * m[1] * m[15] + m[4] * m[3] * m[13] + m[12] * m[1] * m[7] - m[12] * m[3] * m[5];
    inv[14] = -m[0] * m[5] * m[14] + m[0] * m[6] * m[13] + m[4] * m[1] * m[14] - m[4] * m[2] * m[13] - m[12] * m[1] * m[6] + m[12] * m[2] * m[5];
    inv[3] = -m[1] * m[6] * m[11] + m[1] * m[7] * m[10] + m[5] * m[2] * m[11] - m[5] * m[3] * m[10] - m[9] * m[2] * m[7] + m[9] * m[3] * m[6];
    inv[7] = m[0] * m[6] * m[11] - m[0] * m[7] * m[10] - m[4] * m[2] * m[11] + m[4] * m[3] * m[10] + m[8] * m[2] * m[7] - m[8] * m[3] * m[6];
    inv[11] = -m[0] * m[5] * m[11] + m[0] * m[7] * m[9] + m[4] * m[1] * m[11] - m[4] * m[3] * m[9] - m[8] * m[1] * m[7] + m[8] * m[3] * m[5];
    inv[15] = m[0] * m[5] * m[10] - m[0] * m[6] * m[9] - m[4] * m[1] * m[10] + m[4] * m[2] * m[9] + m[8] * m[1] * m[6] - m[8] * m[2] * m[5];
    const det = m[0] * inv[0] + m[1] * inv[4] + m[2] * inv[8] + m[3] * inv[12];
    return det ? inv.map(value => value / det) : null;
}

// The ray from the camera through a point in normalised device coordinates, in world space (three.js' setFromCamera).
function cameraRay(camera, x, y) {
    if (!camera) return null;
    const world = worldMatrix(camera);
    const projection = projectionMatrix(camera);
    const inverse = invert(projection);
    if (!inverse) return null;
    const unproject = z => transformPoint(world, transformPoint(inverse, [x, y, z]));
    if (projection[15] === 1) {
        const origin = unproject(-1);
        return { origin, direction: normalise(subtract(unproject(1), origin)) };
    }
    const origin = transformPoint(world, [0, 0, 0]);
    return { origin, direction: normalise(subtract(unproject(0.5), origin)) };
}

// How much of the world one pixel of a viewport of the given height covers at the item's distance from the camera.
function worldUnitsPerPixel(camera, item, height) {
    const projection = projectionMatrix(camera);
    if (projection[15] === 1) return 2 / (projection[5] * height);
    const cameraPosition = transformPoint(worldMatrix(camera), [0, 0, 0]);
    const itemPosition = transformPoint(worldMatrix(item.parent ?? item), item.parent ? [item.position.x, item.position.y, item.position.z] : [0, 0, 0]);
    return 2 * length(subtract(itemPosition, cameraPosition)) / (projection[5] * height);
}
