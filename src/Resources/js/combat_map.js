// The battle map of the combat module: tile codes, blocks, movement costs, reachable tiles and paths.
// Tiles are numbered row by row (index = y * width + x); a point is {x, y}.
// Tile codes of the map's `data`: 3 blocks walking units, 4 is rough ground that costs two moves
// (CombatConstant.HILLYAREA_CONSUME_MOVE), every other code is plain ground; flying units (arm 3)
// cross every code at one move. Blocks of the map's `block` stop every unit, except type 1 (a unit
// may pass over it but not stop on it); type 4 blocks are barriers with HP, kept by the manager as
// roles of the obstruct team.

var CODE_WALL = 3;
var CODE_ROUGH = 4;
var ROUGH_COST = 2;
var ARM_FLY = 3;
var BLOCK_PASSABLE = 1;
var BLOCK_BARRIER = 4;

function key(x, y) {
    return x + '_' + y;
}

function distance(a, b) {
    return Math.abs(a.x - b.x) + Math.abs(a.y - b.y);
}

// Reads a value that may come as JSON text (or "null") or as the value itself.
function parse(value) {
    if (typeof value !== 'string') {
        return value === undefined ? null : value;
    }
    return value.length ? JSON.parse(value) : null;
}

function Grid(initMap) {
    var codes = String(initMap.data || '').split(';');
    var i;
    this.width = initMap.width;
    this.height = initMap.height;
    this.codes = [];
    for (i = 0; i < this.width * this.height; i++) {
        this.codes.push(parseInt(codes[i], 10) || 1);
    }
    this.blocks = parse(initMap.block) || [];
    this.blockAt = {};
    for (i = 0; i < this.blocks.length; i++) {
        if (this.blocks[i].type !== BLOCK_BARRIER) {
            this.blockAt[key(this.blocks[i].x, this.blocks[i].y)] = this.blocks[i].type;
        }
    }
}

Grid.prototype.inside = function (x, y) {
    return x >= 0 && y >= 0 && x < this.width && y < this.height;
};

// The moves it costs a unit of the arm to enter the tile, or -1 when it cannot enter it.
Grid.prototype.cost = function (x, y, arm) {
    var block;
    if (!this.inside(x, y)) {
        return -1;
    }
    block = this.blockAt[key(x, y)];
    if (block !== undefined && block !== BLOCK_PASSABLE) {
        return -1;
    }
    if (arm === ARM_FLY) {
        return 1;
    }
    var code = this.codes[y * this.width + x];
    if (code === CODE_WALL) {
        return -1;
    }
    return code === CODE_ROUGH ? ROUGH_COST : 1;
};

Grid.prototype.canStop = function (x, y, arm) {
    return this.cost(x, y, arm) >= 0 && this.blockAt[key(x, y)] === undefined;
};

var STEPS = [[1, 0], [0, -1], [-1, 0], [0, 1]];

// Cheapest costs from `from` within `budget` moves (Infinity for no limit). occupant(x, y) says who
// stands there: 'friend' (passed through, not stopped on), 'foe' (not entered) or null.
// Returns {cost: {key: moves}, prev: {key: key}, stops: [{x, y, cost}]} with the stops in row order.
Grid.prototype.reach = function (from, budget, arm, occupant) {
    var cost = {}, prev = {}, done = {}, open = [{x: from.x, y: from.y, c: 0}];
    var stops = [];
    cost[key(from.x, from.y)] = 0;
    while (open.length) {
        var best = 0, i;
        for (i = 1; i < open.length; i++) {
            if (open[i].c < open[best].c) {
                best = i;
            }
        }
        var cur = open.splice(best, 1)[0];
        var k = key(cur.x, cur.y);
        if (done[k]) {
            continue;
        }
        done[k] = true;
        for (i = 0; i < STEPS.length; i++) {
            var nx = cur.x + STEPS[i][0], ny = cur.y + STEPS[i][1];
            var step = this.cost(nx, ny, arm);
            var nk = key(nx, ny);
            if (step < 0 || cur.c + step > budget || (occupant && occupant(nx, ny) === 'foe')) {
                continue;
            }
            if (cost[nk] === undefined || cur.c + step < cost[nk]) {
                cost[nk] = cur.c + step;
                prev[nk] = k;
                open.push({x: nx, y: ny, c: cost[nk]});
            }
        }
    }
    for (var y = 0; y < this.height; y++) {
        for (var x = 0; x < this.width; x++) {
            var c = cost[key(x, y)];
            var who = occupant ? occupant(x, y) : null;
            var here = x === from.x && y === from.y;
            if (c !== undefined && (here || (!who && this.canStop(x, y, arm)))) {
                stops.push({x: x, y: y, cost: c});
            }
        }
    }
    return {cost: cost, prev: prev, stops: stops};
};

// The tiles walked from the start to (x, y), the start left out, from a reach() result.
function pathTo(reached, x, y) {
    var path = [], k = key(x, y);
    while (reached.prev[k] !== undefined) {
        var xy = k.split('_');
        path.unshift({x: parseInt(xy[0], 10), y: parseInt(xy[1], 10), type: 0});
        k = reached.prev[k];
    }
    return path;
}

// The tiles at exactly `range` from any of the points, inside the map, in row order.
Grid.prototype.ring = function (points, range) {
    var out = [];
    for (var y = 0; y < this.height; y++) {
        for (var x = 0; x < this.width; x++) {
            for (var i = 0; i < points.length; i++) {
                if (range > 0 && distance(points[i], {x: x, y: y}) === range) {
                    out.push({x: x, y: y, type: 0});
                    break;
                }
            }
        }
    }
    return out;
};

exports.Grid = Grid;
exports.key = key;
exports.distance = distance;
exports.parse = parse;
exports.pathTo = pathTo;
exports.BLOCK_BARRIER = BLOCK_BARRIER;
exports.ARM_FLY = ARM_FLY;
